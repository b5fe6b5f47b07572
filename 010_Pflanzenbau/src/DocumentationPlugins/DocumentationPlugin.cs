/*
 * Base class for plugins that hook into a documentation form. Every hook is virtual and does
 * nothing by default, so a subclass overrides only the events it reacts to. IsActiveFor is the
 * per-form gate and by default just returns the IsActive flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
    public class DocumentationPlugin
    {
        List<FormItem> settings;

        public virtual List<FormItem> Settings
        {
            get
            {
                // The settings list is built by CreateSettings on first read and cached. Later
                // reads return the same list, so changes made to it stay with this plugin
                // instance.
                if (settings == null)
                    settings = CreateSettings();
                return settings;
            }
        }

        public bool IsActive { get; set; } = true;

        public virtual bool IsActiveFor(DokumentationsForm dokuForm)
        {
            return IsActive;
        }

        /// <summary>
        /// By default the result is an already completed task holding true.
        /// </summary>
        public virtual async Task<bool> TaskStart(DokumentationsForm dokuForm)
        {
            return await Task.FromResult(true);
        }

        public virtual void TaskDurationChanged(DokumentationsForm dokuForm, TimeSpan duration)
        {
        }

        public virtual void AfterNewDocumentationCreated(DokumentationsForm dokuForm)
        {
        }

        protected virtual List<FormItem> CreateSettings()
        {
            return new List<FormItem>();
        }

        public virtual void UpdateMittelSelection(MittelSelection mittelSelection)
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void OnFieldsChanged(DokumentationsForm dokumentationsForm, double size)
        {
        }

        public virtual void OnFieldSelectionChanged(DokumentationsForm dokumentationsForm, SelectableItem item)
        {
        }

        public virtual void OnChooserUpdateRequired(SchlagSelection schlagSelection)
        {
        }

        public virtual void OnMittelFormCreated(Form mittelForm)
        {
        }
    }
}
