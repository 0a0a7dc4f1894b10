// Stand-in for the app stores' billing SDKs (App Store, Google Play, Unibill and the others the
// game config can name): no money changes hands here. Every purchase answers unpaid and a restore
// finds no earlier purchase; each answer is printed, as a store's own dialog would show it. Only
// code among the tests sets answerPaid, to try the paid path.
using System;
using System.Collections.Generic;

public static class Billing
{
    /// <summary>Set by tests alone: purchases then answer paid and a restore finds them.</summary>
    public static bool answerPaid;

    static readonly List<string> paidProducts = new List<string>();

    /// <summary>Asks to buy a product; the answer says whether it was paid.</summary>
    public static void Purchase(string productId, Action<bool> answer)
    {
        if (answerPaid) paidProducts.Add(productId);
        Console.WriteLine("billing: " + productId + (answerPaid ? " paid" : " not paid"));
        answer(answerPaid);
    }

    /// <summary>The ids of the products bought earlier.</summary>
    public static void Restore(Action<List<string>> answer)
    {
        Console.WriteLine("billing: restore found " + (answerPaid ? paidProducts.Count : 0) + " purchases");
        answer(answerPaid ? new List<string>(paidProducts) : new List<string>());
    }
}
