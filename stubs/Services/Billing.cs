// Stand-in for the store's billing service (App Store, Google Play, GOG Galaxy): nothing is charged; it records each purchase asked for and answers unpaid unless a test sets AnswerPaid.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class Billing
    {
        public static bool AnswerPaid { get; set; }
        public static readonly List<string> Requests = new List<string>();

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Requests.Add(productId);
            onResult(AnswerPaid);
        }
    }
}
