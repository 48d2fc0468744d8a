/*
 * Keeps the options in the order they were registered. GetFilter builds the filter anew on each
 * call, so titles are looked up when the filter is asked for, not when an option is registered.
 */
using System.Collections.Generic;
using System.Linq;
using Catel.Services;
using ElveDex.Common.Services;

namespace ElveDex.Services
{
    /// <summary>
    /// Builds the open dialog's filter from the options that the modules register, ordered by
    /// their order: "Title|*.a;*.b|...", each title read through its resource key.
    /// </summary>
    public class OpenFileDialogProvider : IOpenFileDialogProvider
    {
        private readonly List<FilterOption> options = new List<FilterOption>();
        private readonly ILanguageService languageService;

        public OpenFileDialogProvider(ILanguageService languageService)
        {
            this.languageService = languageService;
        }

        public void RegisterFilterOption(string resourceKey, IEnumerable<string> fileTypes, int order)
        {
            // The file types are copied to an array at once, so the sequence is enumerated only
            // here. Registering a key again adds a second entry.
            this.options.Add(new FilterOption { ResourceKey = resourceKey, FileTypes = fileTypes.ToArray(), Order = order });
        }

        public string GetFilter()
        {
            // OrderBy is stable, so options with equal order stay in registration order. Types
            // "jpg" and ".png" both give "*.jpg;*.png", and no options give an empty string.
            return string.Join("|", this.options.OrderBy(x => x.Order).Select(x =>
                this.languageService.GetString(x.ResourceKey) + "|" + string.Join(";", x.FileTypes.Select(t => "*." + t.TrimStart('.')))));
        }

        private class FilterOption
        {
            public string ResourceKey { get; set; }

            public string[] FileTypes { get; set; }

            public int Order { get; set; }
        }
    }
}
