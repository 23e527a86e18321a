/// <summary>
/// Plain class wrapping a single PlatformUser reference.
/// </summary>
public class TechFriend
{
    public PlatformUser user;
}
