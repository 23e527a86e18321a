public class TechFriend
{
}
