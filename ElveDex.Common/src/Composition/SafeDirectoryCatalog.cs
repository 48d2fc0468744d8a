/*
 * Builds a MEF catalog from every file that matches a pattern in a directory and all its
 * subdirectories. Each file is loaded into its own AssemblyCatalog, and only catalogs that export
 * at least one part are kept. A load failure goes to the error handler, which either skips the
 * file or rethrows. Parts then reads straight from the aggregate.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;

namespace ElveDex.Common.Composition
{
    public class SafeDirectoryCatalog : ComposablePartCatalog
    {
        private readonly AggregateCatalog catalog;

        public SafeDirectoryCatalog(string directory, string pattern = "*.dll", Func<Exception, string, bool> errorHandler = null)
        {
            // With no handler, every load error is swallowed and that file is skipped.
            errorHandler = errorHandler ?? ((ex, path) => true);

            var files = Directory.EnumerateFiles(directory, pattern, SearchOption.AllDirectories);

            catalog = new AggregateCatalog();

            foreach (var file in files)
            {
                try
                {
                    var asmCat = new AssemblyCatalog(file);

                    if (asmCat.Parts.ToList().Count > 0)
                    {
                        catalog.Catalogs.Add(asmCat);
                    }
                }
                catch (Exception exception)
                {
                    // A handler that returns false rethrows the original exception, and
                    // construction stops there.
                    if (!errorHandler(exception, file))
                    {
                        throw;
                    }
                }
            }
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                return this.catalog.Parts;
            }
        }
    }
}
