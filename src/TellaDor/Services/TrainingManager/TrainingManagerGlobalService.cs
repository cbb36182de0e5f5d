/*
 * Lets the user pick a training manager file through a dialog; SelectedFile keeps the last
 * non-empty choice, so an empty or null result leaves the previous path in place.
 */
using SystemDialogs;

namespace TellaDor.Services.TrainingManager
{
    public interface ITrainingManagerGlobalService
    {
        void SelectTMFile();
    }

    public class TrainingManagerGlobalService : ITrainingManagerGlobalService
    {
        public string SelectedFile { get; private set; }

        public void SelectTMFile()
        {
            var path = OpenFileDialog.Open("Training manager file");
            if (!string.IsNullOrEmpty(path))
            {
                SelectedFile = path;
            }
        }
    }
}
