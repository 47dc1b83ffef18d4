/*
 * Bundles the shared category collection and a slider position into one object that serves as a
 * single binding context.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using QuizGenerator02.Structure;

namespace QuizGenerator02.SolmeLia
{
    public class Wrapper : INotifyPropertyChanged
    {
        public ObservableCollection<QuizGenerator02.Structure.Category> Items          
        {
            // Every wrapper returns the same static collection.
            get {
                return Category.AllCategories; } 
        }
        public double SlidePosition { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
