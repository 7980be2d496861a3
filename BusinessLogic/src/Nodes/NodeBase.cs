using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using BusinessLogic.Interfaces;
using BusinessLogic.Logic;
using BusinessLogic.Reports;
using log4net;
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;

namespace BusinessLogic.Nodes
{
    /// <summary>
    /// A dropped source of one or more paths. Indexing walks the paths, keeps the files that pass
    /// the whitelist, groups them into clips and files the clips by the folder that holds them.
    /// </summary>
    public abstract class NodeBase : INode
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public event PropertyChangedEventHandler PropertyChanged;

        private NodeProcessingState m_ProcessingState = NodeProcessingState.IDLE;
        private IReport m_Report = new Report();
        private string m_Label;
        private CancellationTokenSource m_CancellationTokenSource;

        protected NodeBase(string[] paths)
        {
            Paths = paths;
        }

        public string[] Paths { get; set; }

        /// <summary>
        /// Name of the first path: the file name without extension, or the folder's name.
        /// </summary>
        public virtual string Name => Paths.Length == 0 ? string.Empty : Path.GetFileName(Paths[0].TrimEnd('\\', '/'));

        /// <summary>
        /// The label when the user has set none; collections add how many more paths they hold.
        /// </summary>
        public virtual string StandardLabel => Paths.Length > 1 ? $"{Name} + {Paths.Length - 1}" : Name;

        /// <summary>
        /// The user's label; setting it empty goes back to StandardLabel.
        /// </summary>
        public string Label
        {
            get => string.IsNullOrEmpty(m_Label) ? StandardLabel : m_Label;
            set
            {
                m_Label = value;
                NotifyPropertyChanged();
            }
        }

        public NodeProcessingState ProcessingState
        {
            get => m_ProcessingState;
            private set
            {
                m_ProcessingState = value;
                NotifyPropertyChanged();
            }
        }

        public IReport Report
        {
            get => m_Report;
            private set
            {
                m_Report = value;
                NotifyPropertyChanged();
            }
        }

        public void ShowInExplorer()
        {
            FileFolderHelper.ShowItemsInNativeFileBrowser(Paths);
        }

        /// <summary>
        /// Rebuilds Report from the paths; clipLimit caps the clips (-1: all). The state ends in
        /// INDEXED also when indexing is cancelled, with the report as it was. It gets there
        /// without the calling thread, which may be waiting for it (CreateReport).
        /// </summary>
        public async Task IndexPaths(int clipLimit)
        {
            m_CancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = m_CancellationTokenSource.Token;
            ProcessingState = NodeProcessingState.INDEXING;
            try
            {
                Report = await Task.Run(() => Index(clipLimit, cancellationToken), cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                m_Logger.Info($"Indexing of {Label} canceled");
            }
            finally
            {
                ProcessingState = NodeProcessingState.INDEXED;
            }
        }

        public void CancelIndexing()
        {
            m_CancellationTokenSource?.Cancel();
        }

        private IReport Index(int clipLimit, CancellationToken cancellationToken)
        {
            var report = new Report();
            var filters = IndexingLogic.GetWhiteListFilters();
            // A folder dropped with one of its sub folders or files reaches those files twice; each counts once.
            var mediaFiles = Paths.SelectMany(path => FileFolderHelper.IsFolder(path) ? FilesBelow(path, cancellationToken) : new[] { path })
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Where(file => FileFolderHelper.IsFile(file) && IndexingLogic.PassesWhiteListFilter(file, true, filters));

            foreach (var directory in mediaFiles.GroupBy(Path.GetDirectoryName).OrderBy(directory => directory.Key))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var clips = HermesDirectoryParser.ParseFiles(directory).AsEnumerable();
                if (clipLimit >= 0)
                    clips = clips.Take(clipLimit - (int)report.Summary.ClipCount);

                var folder = new Folder(directory.Key);
                folder.Media.AddRange(clips.Select(parsedClip => new Clip(parsedClip)));
                if (folder.Media.Count == 0)
                    break;

                report.Folders.Add(folder);
                report.Summary.ClipCount += folder.Media.Count;
                report.Summary.Size += folder.Media.Sum(clip => clip.Size);
            }

            return report;
        }

        /// <summary>
        /// Every file below the folder; folders that cannot be read are skipped.
        /// </summary>
        private static IEnumerable<string> FilesBelow(string folder, CancellationToken cancellationToken)
        {
            var folders = new Stack<string>(new[] { folder });
            while (folders.Count > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var current = folders.Pop();
                string[] files, subFolders;
                try
                {
                    files = Directory.GetFiles(current);
                    subFolders = Directory.GetDirectories(current);
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
                {
                    m_Logger.Info($"Skipping folder {current}: {ex.Message}");
                    continue;
                }

                foreach (var file in files)
                    yield return file;
                foreach (var subFolder in Enumerable.Reverse(subFolders))
                    folders.Push(subFolder);
            }
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
