/// <summary>
/// Two operations: put or remove.
/// </summary>
public enum StructOp
{
    OperatePut,
    OperateRemove
}
