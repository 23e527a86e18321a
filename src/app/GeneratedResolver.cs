/*
 * A MessagePack formatter resolver that passes every type lookup straight to
 * DynamicObjectResolver.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

public class GeneratedResolver : IFormatterResolver
{
    public static readonly GeneratedResolver Instance = new GeneratedResolver();

    public IMessagePackFormatter<T> GetFormatter<T>()
    {
        return DynamicObjectResolver.Instance.GetFormatter<T>();
    }
}
