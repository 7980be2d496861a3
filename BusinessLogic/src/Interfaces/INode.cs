/*
 * A source node that holds paths, indexes them asynchronously up to a clip limit and can be
 * cancelled. It raises property changes so its state and label can be bound.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace BusinessLogic.Interfaces
{
    public interface INode : INotifyPropertyChanged
    {
        NodeProcessingState ProcessingState { get; }
        string Name { get; }
        string[] Paths { get; set; }
        string StandardLabel { get; }
        string Label { get; set; }
        IReport Report { get; }
        void ShowInExplorer();
        Task IndexPaths(int clipLimit);
        void CancelIndexing();
    }
}
