/*
 * A resolver that passes every formatter lookup to MessagePack's StandardResolver.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

public class StaticHintResolver : IFormatterResolver
{
    public static readonly StaticHintResolver Instance = new StaticHintResolver();

    public IMessagePackFormatter<T> GetFormatter<T>()
    {
        return StandardResolver.Instance.GetFormatter<T>();
    }
}
