// Stand-in for the app stores' rate-this-app prompt: each prompt is recorded and printed, and the
// player answers with Answer ("RATED", "REMIND" or "DECLINED"; REMIND unless set).
using System.Collections.Generic;

public static class RatePrompt
{
    public static string Answer = "REMIND";

    /// <summary>The stores the prompt was shown for, oldest first.</summary>
    public static readonly List<string> Asked = new List<string>();

    public static string Ask(string store)
    {
        Asked.Add(store);
        System.Console.WriteLine("rate prompt: " + store);
        return Answer;
    }
}
