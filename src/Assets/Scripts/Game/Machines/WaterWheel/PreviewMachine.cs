/*
 * Lazily created singleton whose only state is an AxleNetworkManager created together with it.
 */
using System.Runtime.CompilerServices;

public class PreviewMachine
{
    private static PreviewMachine _instance;

    public static PreviewMachine Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _instance ??= new PreviewMachine();
    }

    public AxleNetworkManager axleNetworkManager = new AxleNetworkManager();
}
