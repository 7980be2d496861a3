/*
 * Indexes each listed media file as its own clip in a report, with its size and UTC creation time
 * read from disk. ProcessMediaInFolder first finds or creates the report folder through
 * AddFolderToReport, then adds one Clip per path and adds to the summary's clip count and total
 * size. Afterwards it clears the caller's list. Subclasses override the extension whitelist and
 * the processing, and reuse AddFolderToReport for the folder lookup.
 */
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Codecs.MetaDataMapping;
using BusinessLogic.Engine.MediaEngine;
using BusinessLogic.Interfaces;
using BusinessLogic.Reports;
using System.Collections.Generic;
using System.Linq;
using Utilities.FileSystem;
using System;
using LongPath;

namespace BusinessLogic.Codecs
{
    public class CodecBase : ICodec
    {
        /// <summary>
        /// Each read builds a new read-only list, so callers cannot change the shared set of
        /// extensions.
        /// </summary>
        public virtual IReadOnlyList<IWhiteList> WhiteListFilters
        {
            get
            {
                return
                    new List<IWhiteList>
                    {
                        new Extension(".avi"),
                        new Extension(".mkv"),
                        new Extension(".mov"),
                        new Extension(".mpeg"),
                        new Extension(".mpg"),
                        new Extension(".mp4"),
                        new Extension(".mts"),
                        new Extension(".mxf"),
                    }.AsReadOnly();
            }
        }

        public virtual void ProcessMediaInFolder(string directory, ref List<string> mediaFiles, ref IReport report)
        {
            // Report
            IFolder rFolder = AddFolderToReport(directory, ref report);

            // Media
            foreach (string mediaFile in mediaFiles)
            {
                // FileInfo is read per file, so a path that no longer exists fails here before its
                // clip is added.
                var fileInfo = new FileInfo(mediaFile);
                rFolder.Media.Add(new Clip
                {
                    IndexedCodec = this,
                    ClipName = Path.GetFileNameWithoutExtension(mediaFile),
                    FileName = mediaFile,
                    Size = fileInfo.Length,
                    CreationDate = fileInfo.CreationTimeUtc,
                });
                report.Summary.ClipCount++;
                report.Summary.Size += fileInfo.Length;
            }
            // The list is passed by reference, so the caller sees it empty after this call.
            mediaFiles.Clear();
        }

        public virtual Clip MapMetaData(MediaEngineMetaData metaData, Clip clip)
        {
            MetaDataMappings metaDataMappings = new MetaDataMappings();
            return metaDataMappings.MapMetaData(metaData, clip);
        }

        /// <summary>
        /// Uses the folder FindFolder returns for the directory and optional clip name, or the
        /// directory itself when that is null. The lookup ignores case, so "D:\Media" and
        /// "d:\media" share one entry. A folder is created and appended only when none matches.
        /// </summary>
        protected IFolder AddFolderToReport(string directory, ref IReport report, string clipName = null)
        {
            string mediaFolder = FileFolderHelper.FindFolder(directory, clipName) ?? directory;
            IFolder rFolder = report.Folders.FirstOrDefault(f => f.Path.Equals(mediaFolder, StringComparison.InvariantCultureIgnoreCase));
            if (rFolder == null)
            {
                rFolder = new Folder(mediaFolder);
                report.Folders.Add(rFolder);
            }
            return rFolder;
        }

        /// <summary>
        /// Returns the path unchanged.
        /// </summary>
        public virtual string GetPathToProcess(string path)
        {
            return path;
        }
    }
}
