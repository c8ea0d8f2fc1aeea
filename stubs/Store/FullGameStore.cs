// Stands in for the app store's billing: the purchase of the full game.
using System;

namespace Store
{
    // Always answers unpaid; only a test's own call to AnswerPaidForTest makes it answer paid.
    public static class FullGameStore
    {
        private static bool answerPaid;

        // The answer comes back at once.
        public static void Purchase(Action<bool> onResult)
        {
            onResult?.Invoke(answerPaid);
        }

        public static void AnswerPaidForTest()
        {
            answerPaid = true;
        }

        public static void Reset()
        {
            answerPaid = false;
        }
    }
}
