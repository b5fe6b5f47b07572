using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase.Backends;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    /// <summary>
    /// Menu screen listing the catalogue's varieties, fertilizers and plant protectants that are not
    /// yet master data; tapping one activates it.
    /// </summary>
    public class ManageRessourcesForm : Form
    {
        public ManageRessourcesForm() : base(Translate.Verwalten)
        {
            Icon = AppIcon.pflanzenbau_verbrauchsmittel_L;
            Add(new SortenActivationCategories());
            Add(new MittelActivationForm(Translate.Duengemittel, KatalogDaten.Düngemittel) { Icon = AppIcon.pflanzenbau_duengemittel_L });
            Add(new MittelActivationForm(Translate.Pflanzenschutzmittel, KatalogDaten.Pflanzenschutz) { Icon = AppIcon.pflanzenbau_verbrauchsmittel_L });
        }
    }

    /// <summary>
    /// Lists catalogue items (CreateItems) and activates the tapped one: it becomes master data and
    /// is queued for activation on the server.
    /// </summary>
    public abstract class RessourceActivateForm<T> : Form where T : Stammdatum
    {
        protected readonly RessourceList<T> ressourceList;

        protected RessourceActivateForm(string name, RessourceList<T> ressourceList) : base(name)
        {
            this.ressourceList = ressourceList;
            Enter += () =>
            {
                ressourceList.Updated += UpdateOnUiThread;
                Update();
            };
            Exit += () => ressourceList.Updated -= UpdateOnUiThread;
        }

        protected abstract List<SelectableItem> CreateItems();

        void UpdateOnUiThread(List<T> unused) => UIThread.Run(Update);

        void Update()
        {
            Clear();
            AddAll(CreateItems());
        }

        protected SelectableItem CreateItem(T ressource)
        {
            var item = new SelectableItem(ressource.Name, ressource, SelectableItem.SelectionStyle.None);
            item.Tapped += tapped => Activate(ressource, tapped);
            return item;
        }

        void Activate(T ressource, SelectableItem item)
        {
            // Without master data there is nothing to add the item to.
            if (DataRetriever.ManagementData == null)
                return;
            KatalogDaten.Activate(ressource.Clone());
            Remove(item);
        }
    }

    /// <summary>
    /// Catalogue fertilizers or plant protectants missing from the master data, by name, with their
    /// group as summary.
    /// </summary>
    public class MittelActivationForm : RessourceActivateForm<Mittel>
    {
        public MittelActivationForm(string name, RessourceList<Mittel> ressourceList) : base(name, ressourceList)
        {
        }

        protected override List<SelectableItem> CreateItems()
        {
            return ressourceList.Content
                .Where(m => DataRetriever.ManagementData != null && DataRetriever.GetMittelByUuid(m.UUID) == null)
                .OrderBy(m => m.Name)
                .Select(m =>
                {
                    var item = CreateItem(m);
                    item.Summary = LanguageTranslation.Translate(m.MittelGruppeIdTx);
                    return item;
                })
                .ToList();
        }
    }
}
