/*
 * Declares a view that exposes a background view and a Reset call.
 */
using Xamarin.Forms;

namespace QuizGenerator02.Views
{
    interface IAnswerInterface
    {
        View ColorBackground { get; }

        void Reset();
    }
}
