/*
 * Internal LitJson enum of five contexts: InArray, InObject, NotAProperty, Property and Value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value,
    }
}
