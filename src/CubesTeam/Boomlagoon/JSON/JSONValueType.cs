/*
 * Six JSON value kinds matching the JSON standard: string, number, object, array, boolean and
 * null.
 */
namespace CubesTeam.Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null,
    }
}
