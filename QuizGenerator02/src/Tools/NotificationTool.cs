/*
 * Declares a callback type receiving a notification's title and message.
 */
using System;

namespace QuizGenerator02.Tools
{
    public class NotificationTool
    {
        public delegate void NotificationDelegate(String title, String message);
    }
}
