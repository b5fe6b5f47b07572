/*
 * Holds the registered plugins in insertion order. It reports which of them are active, either by
 * the plain IsActive flag or by each plugin's per-form IsActiveFor check.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
    public class DocumentationPluginList
    {
        List<DocumentationPlugin> plugins = new List<DocumentationPlugin>();
        public void Add(DocumentationPlugin plugin)
        {
            plugins.Add(plugin);
        }

        public List<DocumentationPlugin> GetActive()
        {
            return plugins.Where(p => p.IsActive).ToList();
        }

        public List<DocumentationPlugin> GetActiveFor(DokumentationsForm dokuForm)
        {
            // This calls IsActiveFor on every plugin, so side effects of overrides also run here.
            // For example, SchlaggruppenPlugin strips its chooser section when it is inactive.
            return plugins.Where(p => p.IsActiveFor(dokuForm)).ToList();
        }

        /// <summary>
        /// OfType also matches subclasses of T, and every matching instance is switched.
        /// </summary>
        public void Activate<T>() where T:DocumentationPlugin
        {
            foreach (var p in plugins.OfType<T>())
                p.IsActive = true;
        }

        public void Deactivate<T>() where T:DocumentationPlugin
        {
            foreach (var p in plugins.OfType<T>())
                p.IsActive = false;
        }

        public int Count { get { return plugins.Count; } }
        public void Clear()
        {
            plugins.Clear();
        }
    }
}
