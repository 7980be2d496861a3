/*
 * Groups numbered ARI and ARX frame files in a folder into clips for the report.
 * ProcessMediaInFolder handles each extension in turn. It gathers the files whose names match
 * name.digits.extension and sums their sizes. It then adds one Clip under the folder, updates the
 * summary count and size, and takes those files out of the caller's list.
 */
using LongPath;
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Interfaces;
using BusinessLogic.Reports;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BusinessLogic.Codecs
{
    public class CodecAri : CodecBase
    {
        public override IReadOnlyList<IWhiteList> WhiteListFilters => System.Array.AsReadOnly(new[] { new Extension(".ari"), new Extension(".arx") });

        public override void ProcessMediaInFolder(string directory, ref List<string> mediaFiles, ref IReport report)
        {
            // The block runs only if at least one listed file ends in .ari, ignoring case; an
            // empty list skips it.
            if (mediaFiles.Any(file => file.EndsWith(".ari", System.StringComparison.InvariantCultureIgnoreCase)))
            {
                // The greedy file group keeps everything before the last dotted number, so
                // "clip.0001.ari" gives the clip name "clip" and "a.1.2.ari" gives "a.1".
                Regex ariRegex = new Regex("(?<file>.*)\\.[0-9]+\\.ari");
                List<string> mediaFilesAri = mediaFiles.Where(file => ariRegex.Match(Path.GetFileName(file)).Success).ToList();
                long size = 0;
                mediaFilesAri.ForEach(file => size += new FileInfo(file).Length);
                // The clip name, FileName and creation date are all read from the first entry of
                // mediaFiles.
                string filename = ariRegex.Match(Path.GetFileName(mediaFiles[0])).Groups["file"].Value;
                AddFolderToReport(directory, ref report, filename).Media.Add(new Clip() { IndexedCodec = this, ClipName = filename, FileName = mediaFiles[0], Size = size, CreationDate = new FileInfo(mediaFiles[0]).CreationTimeUtc });
                report.Summary.ClipCount++;
                report.Summary.Size += size;
                // Because the list is passed by ref and changed in place, the caller and the .arx
                // pass below no longer see the matched files.
                mediaFiles.RemoveAll(mediaFile => mediaFilesAri.Contains(mediaFile));
            }
            if (mediaFiles.Any(file => file.EndsWith(".arx", System.StringComparison.InvariantCultureIgnoreCase)))
            {
                Regex arxRegex = new Regex("(?<file>.*)\\.[0-9]+\\.arx");
                List<string> mediaFilesArx = mediaFiles.Where(file => arxRegex.Match(Path.GetFileName(file)).Success).ToList();
                long size = 0;
                mediaFilesArx.ForEach(file => size += new FileInfo(file).Length);
                string filename = arxRegex.Match(Path.GetFileName(mediaFiles[0])).Groups["file"].Value;
                AddFolderToReport(directory, ref report, filename).Media.Add(new Clip() { IndexedCodec = this, ClipName = filename, FileName = mediaFiles[0], Size = size, CreationDate = new FileInfo(mediaFiles[0]).CreationTimeUtc });
                report.Summary.ClipCount++;
                report.Summary.Size += size;
                mediaFiles.RemoveAll(mediaFile => mediaFilesArx.Contains(mediaFile));
            }
        }

        /// <summary>
        /// Maps a file path to its containing directory, so the whole folder is processed.
        /// </summary>
        public override string GetPathToProcess(string path)
        {
            return Path.GetDirectoryName(path);
        }
    }
}
