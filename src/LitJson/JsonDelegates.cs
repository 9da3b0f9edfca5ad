/*
 * Callback types for custom export and import conversions, in untyped internal and generic public
 * forms, plus a factory for IJsonWrapper instances.
 */
namespace LitJson
{
    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();
}
