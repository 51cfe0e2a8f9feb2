using UnityEngine;

/// <summary>The post-processing example: a wheel spun by the arrow keys, feeding its speed to a material.</summary>
public static class WheelScene
{
    public static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20f;
        Shader.Register("Custom/MotionBlurWheel");
        var rim = new GameObject("Rim");
        rim.transform.SetParent(wheel.transform, false);
        var renderer = rim.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Custom/MotionBlurWheel")) { name = "mat_wheel" };
        controller.motionVectorRenderer = renderer;
    }
}
