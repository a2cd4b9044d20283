using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's time, input and the scripts' singletons are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Frames(int count, params KeyCode[] held)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(held);
        }
    }

    /// <summary>
    /// What the action prints: sounds and scene loads on standard output, warnings on the error
    /// stream.
    /// </summary>
    public static string Output(Action action, bool errors = false)
    {
        TextWriter before = errors ? Console.Error : Console.Out;
        Action<TextWriter> redirect = errors ? Console.SetError : Console.SetOut;
        StringWriter writer = new StringWriter();
        redirect(writer);
        try
        {
            action();
        }
        finally
        {
            redirect(before);
        }
        return writer.ToString();
    }
}
