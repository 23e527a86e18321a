public struct HVCPortConnection
{
}
