using UnityEngine;
using Xunit;

public class RenderTests
{
    [Fact]
    public void CanvasCameraAssignerGivesTheWorldSpaceCanvasTheMainCameraOnceThereIsOne()
    {
        EngineLoop.Reset();
        var canvasObject = new GameObject("WorldCanvas", typeof(Canvas));
        var canvas = canvasObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        var assigner = canvasObject.AddComponent<CanvasCameraAssigner>();
        assigner.canvas = canvas;

        for (int frame = 0; frame < 5; frame++) EngineLoop.RunFrame();
        Assert.Null(canvas.worldCamera);

        var camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        for (int frame = 0; frame < 3; frame++) EngineLoop.RunFrame();
        Assert.Same(camera, canvas.worldCamera);
    }
}
