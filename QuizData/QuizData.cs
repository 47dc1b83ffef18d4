namespace QuizData
{
    /// <summary>
    /// Anchor type of the data assembly: the app finds the embedded quiz resources through it.
    /// </summary>
    public class QuizData
    {
    }
}
