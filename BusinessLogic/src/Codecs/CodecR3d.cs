/*
 * Groups the files of a directory whose name ends in ".RDC" into one clip per format, named after
 * that directory without the suffix. Other directories are skipped and their list is left as it
 * is. Three steps share mediaFiles and run in a fixed order: R3D spans, then MXF video with a
 * paired audio file, then MOV. When any .R3D is present, the R3D step removes the matching MXF and
 * MOV proxies first, so the later steps do not report them. Each step sums the sizes of the
 * matched files into a single Clip and registers the folder with the ".RDC" name as the lookup
 * hint.
 */
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Interfaces;
using BusinessLogic.Reports;
using LongPath;

namespace BusinessLogic.Codecs
{
    public class CodecR3d : CodecBase
    {
        public override IReadOnlyList<IWhiteList> WhiteListFilters
        {
            get 
            {
                return
                    new List<IWhiteList>
                    {
                        new Extension(".R3D"),
                        new Extension(".mov"),
                        new Extension(".mxf")
                    }.AsReadOnly();
            }
        }

        public override void ProcessMediaInFolder(
            string directory,
            ref List<string> mediaFiles,
            ref IReport report
            )
        {
            // The suffix test ignores case, so ".rdc" is handled as well.
            if (directory.EndsWith(".RDC", StringComparison.InvariantCultureIgnoreCase))
            {
                // Red camera structure:
                // [directory].RDC
                // [directory].RDC\A001_11011059_C001.R3D
                // [directory].RDC\A001_11011059_C002.R3D
                // [directory].RDC\A001_11011059_C002.RMD

                // Arri camera
                // [directory].RDC
                // [directory].RDC\A001_11011059_C001_A001.mxf
                // [directory].RDC\A001_11011059_C001_V001.mxf
                // [directory].RDC\A001_11011059_C002_A001.mxf
                // [directory].RDC\A001_11011059_C002_V001.mxf

                string mediaFolderName = (new DirectoryInfo(directory)).Name;
                // Strips the last four characters, e.g. "A001_C002.RDC" becomes "A001_C002", which
                // is the prefix every regex below expects.
                mediaFolderName = mediaFolderName.Remove(mediaFolderName.Length - ".RDC".Length);

                // The order matters: the R3D step removes proxies before ProcessMxf and ProcessMov
                // can claim them, and each step removes what it handled.
                ProcessRedWithProxies(directory, mediaFolderName, ref mediaFiles, ref report);
                ProcessMxf(directory, mediaFolderName, ref mediaFiles, ref report);
                ProcessMov(directory, mediaFolderName, ref mediaFiles, ref report);
            }
        }

        /// <summary>
        /// Turns every R3D span named "&lt;folder&gt;_&lt;digits&gt;.R3D" into a single clip and
        /// drops the matching MXF and MOV proxies from the list without reporting them.
        /// </summary>
        private void ProcessRedWithProxies(
            string directory,
            string mediaFolderName,
            ref List<string> mediaFiles,
            ref IReport report
            )
        {
            // The proxy removal below runs whenever any .R3D is listed, even if none matches the
            // folder pattern.
            if (mediaFiles.Any(file => file.EndsWith(".R3D", StringComparison.InvariantCultureIgnoreCase)))
            {
                // The folder name goes into the pattern escaped, but Match is not anchored, so a
                // name that only contains the pattern also matches.
                var r3dRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_[0-9]+\.R3D", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                // Sorted by full path, so index 0 is the first span in that order, e.g.
                // "A001_C002_001.R3D" before "A001_C002_002.R3D".
                var r3dMediaFiles = new List<string>(mediaFiles.Where(file => r3dRegex.Match(Path.GetFileName(file)).Success).OrderBy(file => file));

                if (mediaFiles.Any(file => file.EndsWith(".mxf", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Like the R3D pattern these ignore case. [A|V] also matches a literal '|'.
                    var mxfRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_[A|V][0-9]+_[0-9]+\.mxf", RegexOptions.IgnoreCase);
                    // These MXF files leave the list here, so ProcessMxf never sees them.
                    mediaFiles.RemoveAll(file => mxfRegex.Match(Path.GetFileName(file)).Success);
                }

                if (mediaFiles.Any(file => file.EndsWith(".mov", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // This is the same pattern ProcessMov uses, so MOV proxies of an R3D clip are
                    // dropped before that step runs.
                    var movRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_[0-9]+\.mov", RegexOptions.IgnoreCase);
                    mediaFiles.RemoveAll(file => movRegex.Match(Path.GetFileName(file)).Success);
                }

                // The clip size is the sum of all spans, e.g. 4 GB plus 1 GB gives 5 GB, while the
                // clip still counts as one.
                long size = r3dMediaFiles.Sum(r3dMediaFile => (new FileInfo(r3dMediaFile)).Length);

                // Red - Pro stores the corresponding R3D files in the right folder for the process folder
                // If there is media in it then it should be process, so create an entry in the report for
                // this No entries for 001_XXXXXX_C002.R3D will be created.
                if (r3dMediaFiles.Count > 0)
                {
                    // Add Folder if not existent.
                    IFolder rFolder = AddFolderToReport(directory, ref report, mediaFolderName + ".RDC");

                    // Clip Entry
                    FileInfo firstFileInfo = new FileInfo(r3dMediaFiles[0]);
                    rFolder.Media.Add(new Clip
                    {
                        IndexedCodec = this,
                        ClipName = mediaFolderName,
                        FileName = r3dMediaFiles[0],
                        Size = size,
                        CreationDate = firstFileInfo.CreationTimeUtc
                    });
                    report.Summary.ClipCount++;
                    report.Summary.Size += size;
                }

                // Removed handled red files... for loop
                mediaFiles.RemoveAll(mediaFile => r3dMediaFiles.Contains(mediaFile));
            }
        }

        /// <summary>
        /// Reports the MXF video tracks as one clip and looks up the audio file whose trailing
        /// index matches that of the first video file.
        /// </summary>
        private void ProcessMxf(
            string directory,
            string mediaFolderName,
            ref List<string> mediaFiles,
            ref IReport report
            )
        {
            if(mediaFiles.Any(file => file.EndsWith(".mxf", StringComparison.InvariantCultureIgnoreCase)))
            {
                // Only the V tracks count towards the clip size; audio files are not added to it.
                var mxfVideoRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_V[0-9]+_[0-9]+\.mxf", RegexOptions.IgnoreCase);
                var mxfVideoFiles = new List<string>(mediaFiles.Where(file => mxfVideoRegex.Match(Path.GetFileName(file)).Success).OrderBy(file => file));
                // Captures the digits directly before ".mxf", e.g. "002" from "A001_V01_002.mxf".
                var indexRegex = new Regex(@"(?<index>[0-9]+)\.mxf", RegexOptions.IgnoreCase);
                long size = mxfVideoFiles.Sum(mxfVideoFile => (new FileInfo(mxfVideoFile)).Length);

                if (mxfVideoFiles.Count > 0)
                {
                    // Add Folder if not existent.
                    IFolder rFolder = AddFolderToReport(directory, ref report, mediaFolderName + ".RDC");

                    // Clip Entry
                    FileInfo firstFileInfo = new FileInfo(mxfVideoFiles[0]);
                    string audioIndex = indexRegex.Match(Path.GetFileName(mxfVideoFiles[0])).Groups["index"].Value;
                    // For that example the audio pattern becomes "A001_A[0-9]+_002.mxf", matched
                    // against the unsorted list.
                    var mxfAudioRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_A[0-9]+_{audioIndex}\.mxf", RegexOptions.IgnoreCase);
                    // This is null when no audio file matches, and the clip is still added.
                    string audioFile = mediaFiles.FirstOrDefault(file => mxfAudioRegex.Match(Path.GetFileName(file)).Success);
                    rFolder.Media.Add(new Clip
                    {
                        IndexedCodec = this,
                        ClipName = mediaFolderName,
                        FileName = mxfVideoFiles[0],
                        Size = size,
                        CreationDate = firstFileInfo.CreationTimeUtc,
                        AudioFileName = audioFile
                    });
                    report.Summary.ClipCount++;
                    report.Summary.Size += size;
                }

                // Remove all the mxf that has been processed.
                mediaFiles.RemoveAll(file => file.EndsWith(".mxf", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Reports all "&lt;folder&gt;_&lt;digits&gt;.mov" files as one clip whose size is their
        /// sum.
        /// </summary>
        private void ProcessMov(
            string directory,
            string mediaFolderName,
            ref List<string> mediaFiles,
            ref IReport report
            )
        {
            if (mediaFiles.Any(file => file.EndsWith(".mov", StringComparison.InvariantCultureIgnoreCase)))
            {
                var movRegex = new Regex($@"{Regex.Escape(mediaFolderName)}_[0-9]+\.mov", RegexOptions.IgnoreCase);
                var movFiles = new List<string>(mediaFiles.Where(file => movRegex.Match(Path.GetFileName(file)).Success).OrderBy(file => file));
                long size = movFiles.Sum(movFile => (new FileInfo(movFile)).Length);

                if (movFiles.Count > 0)
                {
                    // Add Folder if not existent.
                    IFolder rFolder = AddFolderToReport(directory, ref report, mediaFolderName + ".RDC");

                    // Clip Entry
                    FileInfo firstFileInfo = new FileInfo(movFiles[0]);
                    rFolder.Media.Add(new Clip
                    {
                        IndexedCodec = this,
                        ClipName = mediaFolderName,
                        FileName = movFiles[0],
                        Size = size,
                        CreationDate = firstFileInfo.CreationTimeUtc
                    });
                    report.Summary.ClipCount++;
                    report.Summary.Size += size;
                }

                // Remove all the mov that has been processed.
                mediaFiles.RemoveAll(file => file.EndsWith(".mov", StringComparison.InvariantCultureIgnoreCase));
            }
        }
    }
}
