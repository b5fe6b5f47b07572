using BrabeTia.InputForm;
using System.Linq;

namespace Pflanzenbau
{
    /// <summary>
    /// <see cref="ErntejahrSelection"/> with different default value.
    /// </summary>
    public class ErntejahrSelectionAnalyse : ErntejahrSelection
    {
        /// <summary>
        /// <inheritdoc cref="ErntejahrSelection.ErntejahrSelection(string)"/>
        /// </summary>
        /// <param name="editGroupKey"></param>
        public ErntejahrSelectionAnalyse(string editGroupKey = "ErntejahrSelectionAnalyse") : base(editGroupKey) { }

        /// <inheritdoc/>
        protected override void SetDefaultSelection()
        {
            // The last selectable entry becomes the default. An empty list leaves nothing
            // selected.
            var lastItem = this.OfType<SelectableItem>().LastOrDefault();
            if (lastItem == null) { return; }
            lastItem.Selected = true;
        }
    }
}
