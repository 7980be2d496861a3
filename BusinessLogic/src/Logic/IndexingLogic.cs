using BusinessLogic.BlackWhiteList;
using BusinessLogic.Interfaces;
using Settings;

namespace BusinessLogic.Logic
{
    /// <summary>
    /// Decides which files are media: a file passes when its name matches one of the whitelist
    /// entries.
    /// </summary>
    public static class IndexingLogic
    {
        /// <summary>
        /// One Extension entry per extension that SettingProvider.AllowedExtensions lists, each
        /// value once.
        /// </summary>
        public static IReadOnlyList<IWhiteList> GetWhiteListFilters()
        {
            return SettingProvider.AllowedExtensions
                .Select(extension => (IWhiteList)new Extension(extension))
                .Distinct(new WhiteListComparer())
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Extension and FileName entries match the whole extension or name, WildCardStart the
        /// start of the name (its trailing stars removed) and WildCardEnd the end of it.
        /// </summary>
        public static bool PassesWhiteListFilter(string path, bool ignoreCase, IReadOnlyList<IWhiteList> filters)
        {
            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            var fileName = Path.GetFileName(path);

            return filters.Any(filter => filter switch
            {
                Extension extension => Path.GetExtension(fileName).Equals(extension.Value, comparison),
                FileName name => fileName.Equals(name.Value, comparison),
                WildCardStart start => fileName.StartsWith(start.Value.TrimEnd('*'), comparison),
                WildCardEnd end => fileName.EndsWith(end.Value, comparison),
                _ => false
            });
        }
    }
}
