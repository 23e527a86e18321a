/*
 * Lists what a streamed prop can be contained in: None or Puff.
 */
namespace PropStreaming
{
    public enum Container
    {
        None,
        Puff
    }
}
