/*
 * Declares a notification contract: two setup calls, a click event, and a call taking a title and
 * message.
 */
namespace QuizGenerator02.Tools
{
    public interface INotificationManager
    {
        void InitializeNotificationManager();

        void InitScheduleNotification();

        event NotificationTool.NotificationDelegate NotificationClickReceived;

        void ClickOnNotification(string title, string message);
    }
}
