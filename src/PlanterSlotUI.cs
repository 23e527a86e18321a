public class PlanterSlotUI : ResourceSlotUI
{
}
