public class Container : MachineEntity
{
    public bool IsOpenToAll;
}
