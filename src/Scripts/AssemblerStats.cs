public class AssemblerStats
{
    public ResourceInfo resourceInfo;
}
