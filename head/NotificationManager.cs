using FormsHost;
using QuizGenerator02.Tools;

namespace QuizApp.Head
{
    /// <summary>
    /// Schedules the article of the day as a notification of the host; a tap on it is reported
    /// to the app.
    /// </summary>
    public class NotificationManager : INotificationManager
    {
        public event NotificationTool.NotificationDelegate NotificationClickReceived;

        public void InitializeNotificationManager()
        {
        }

        public async void InitScheduleNotification()
        {
            var (title, label) = await ArticleOfTheDay.GetArticleOfTheDayLabel();
            Host.Notify(title, label, () => ClickOnNotification(title, label));
        }

        public void ClickOnNotification(string title, string message) => NotificationClickReceived?.Invoke(title, message);
    }
}
