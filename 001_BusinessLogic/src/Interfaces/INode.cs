/*
 * A source node: a set of paths that can be indexed into a report, with a label, a processing
 * state and change notifications.
 */
using System.ComponentModel;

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

        void IndexPaths(int clipLimit);

        void CancelIndexing();
    }

    /// <summary>
    /// IndexPaths and CancelIndexing move a node between these states.
    /// </summary>
    public enum NodeProcessingState
    {
        IDLE,
        INDEXING,
        INDEXED
    }
}
