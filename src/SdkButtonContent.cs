using System;

/// <summary>
/// What one SdkButton tests: its label and the test, which is given the success and failure
/// callbacks and must call exactly one of them.
/// </summary>
public class SdkButtonContent
{
    public string Label { get; }
    public Action<Action, Action> TestMethod { get; }

    public SdkButtonContent(string label, Action<Action, Action> testMethod)
    {
        Label = label;
        TestMethod = testMethod;
    }
}
