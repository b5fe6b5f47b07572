/*
 * Test backend that seeds management data and the Schlagkartei for tests. Both properties return
 * deep copies made by a JSON round trip, so every Add method reads a copy, fills missing ids and
 * years, changes it and writes it back through the setter. Changes to a returned object take
 * effect only when it is assigned back. StartRecurringUpdates seeds a minimal data set when
 * nothing is stashed yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using Data = Pflanzenbau.Data;
using ManagementBase;
using ManagementBase.Backends;
using BrabeTia.InputForm;
using Newtonsoft.Json;
using Pflanzenbau.Dokumentation;
using ManagementBase.GeoJson;
using Pflanzenbau;
using ManagementBase.Data;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class PflanzenbauTestBackend : TestBackend
    {
        public PflanzenbauTestBackend(TestBackendSettings testBackendSettings) : base(testBackendSettings)
        {
        }

        public Schlagkartei Schlagkartei
        {
            // Serializing and deserializing gives an independent copy; editing it does not touch
            // the app's Kartei until it is assigned back.
            get { return JsonConvert.DeserializeObject<Schlagkartei>(JsonConvert.SerializeObject(SharedManagementApp.Instance.DataCenter.Kartei)); }
            // Stores the given instance itself, with no copy.
            set { SharedManagementApp.Instance.DataCenter.Kartei = value; }
        }
        public Data.ManagementData PflanzenbauData {
            get
            {
                var data = DataRetriever.ManagementData;
                // Same JSON round trip as above, so callers get a detached copy of the current
                // data.
                return JsonConvert.DeserializeObject<Data.ManagementData>(JsonConvert.SerializeObject(data));
            }
            set
            {
                SetManagementData(value);
            }
        }

        public override void StartRecurringUpdates()
        {
            // Seeds only when no data exists, so data set before starting stays in place.
            if (ManagementDataStash.Data == null) {
                SetEmptyManagementData();
            }
            base.StartRecurringUpdates();           
        }

        public void SetEmptyManagementData()
        {
            // Minimal data: harvest year 4242, one farm "Musterbetrieb" and five activities, each
            // with one selection field.
            var data = new Data.ManagementData()
            {
                AktuellesErntejahr = 4242,
                Betriebe = new List<Data.Betrieb>() { new Data.Betrieb() { Name="Musterbetrieb", Id="Musterbetrieb"} },
                TaetigkeitHierarchy = new Data.TaetigkeitNode()
                {
                    IdTx = "Tätigkeiten",
                    Taetigkeiten = new List<Data.Taetigkeit>()
                    {
                        new Data.Taetigkeit() { Name = "Düngung", Id = "Düngung", AuswahlFelder = new[] {"MITTEL"} },
                        new Data.Taetigkeit() { Name = "Pflanzenschutz", Id = "Pflanzenschutz", AuswahlFelder = new[] {"MITTEL"} },
                        new Data.Taetigkeit() { Name = "Aussaat", Id = "Aussaat", AuswahlFelder = new[] { "SOWING" } },
                        new Data.Taetigkeit() { Name = "Ernte", Id = "Ernte", AuswahlFelder = new[] { "HARVESTING" } },
                        new Data.Taetigkeit() { Name = "Ernte_ACNET", Id = "Ernte_ACNET", AuswahlFelder = new[] { "ERNTEFRUCHT" } },
                    },
                },
            };
            PflanzenbauData = data;
        }

        public void SetEmptySchlagkartei()
        {
            var schlagKartei = new Schlagkartei();
            // The Kartei holds the year as a string, matching the 4242 used in
            // SetEmptyManagementData.
            schlagKartei.AktuellesErntejahr = "4242";
            schlagKartei.Betriebe = new List<string>() { "Musterbetrieb" };
            schlagKartei.Karten = new List<SchlagkarteiKarte>();
            Schlagkartei = schlagKartei;
        }

        public void Add(SchlagkarteiKarte karte)
        {
            // Works on a copy, which is written back at the end.
            var sk = Schlagkartei;
            if (karte.Erntejahr == null) { karte.Erntejahr = sk.AktuellesErntejahr; }
            // Needs at least one current Schlag, since First throws on an empty sequence.
            if (karte.SchlagId == null) { karte.SchlagId = DataRetriever.GetCurrentSchläge().First().Id; }
            if (karte.AktuelleFrüchte == null) { karte.AktuelleFrüchte = new List<FrüchteInfo>(); }
            if (karte.Betrieb == null) { karte.Betrieb = sk.Betriebe.FirstOrDefault(); }
            sk.Karten.Add(karte);
            Schlagkartei = sk;
        }

        public void Add(params Data.Schlag[] schlaege)
        {
            var data = PflanzenbauData;
            foreach (var schlag in schlaege)
            {
                // A year of 0 counts as unset and takes the current harvest year.
                if (schlag.Erntejahr == 0) { schlag.Erntejahr = (short)data.AktuellesErntejahr; }
                // Id comes from the name, e.g. "Nord" gives "Nord_id". The Id is set before the
                // name, so with both null the Id is "_id" and the name copies it.
                if (schlag.Id == null) { schlag.Id = schlag.Name + "_id"; }
                if (schlag.Name == null) { schlag.Name = schlag.Id; }
                data.Schlaege.Add(schlag);
            }

            // Groups are rebuilt from all plots after each add, so earlier groups are replaced.
            SetSchlaggruppen(data);

            PflanzenbauData = data;
        }

        private void SetSchlaggruppen(Data.ManagementData data)
        {
            // Plots with an empty or null group name are skipped; plots A and B in group "G1" give
            // one group "G1" with ids [A, B].
            data.SchlagGruppen = data.Schlaege.Where(s => !string.IsNullOrEmpty(s.GruppenName)).GroupBy(s => s.GruppenName)
                .Select(g => new Data.SchlagGruppe() { Name = g.Key, SchlagIds = g.Select(i => i.Id).ToList() }).ToList();
        }

        public void Add(params Data.Maschine[] maschinen)
        {
            var md = PflanzenbauData;
            foreach (var maschine in maschinen)
            {
                // Same id rule as for plots.
                if (maschine.Id == null) { maschine.Id = maschine.Name + "_id"; }
                md.Maschinen.Add(maschine);
            }
            PflanzenbauData = md;
        }

        public void Add(Data.MittelNode mittelNode)
        {
            var md = PflanzenbauData;
            // Adds the node as a direct child of the current hierarchy root.
            md.MittelHierarchy.SubNodes.Add(mittelNode);
            PflanzenbauData = md;
        }

        public void Add(params Data.Einheit[] einheiten)
        {
            var md = PflanzenbauData;
            foreach (var einheit in einheiten)
            {
                md.Einheiten.Add(einheit);
            }
            PflanzenbauData = md;
        }

        public void Add(params Data.Sorte[] sorten)
        {
            var md = PflanzenbauData;
            foreach (var sorte in sorten)
            {
                md.Sorten.Add(sorte);
            }
            PflanzenbauData = md;
        }

        public void Add(params Data.Frucht[] fruechte)
        {
            var md = PflanzenbauData;
            foreach (var frucht in fruechte)
            {
                md.Fruechte.Add(frucht);
            }
            PflanzenbauData = md;
        }

        public void Add(params Data.Person[] personen)
        {
            var md = PflanzenbauData;
            foreach (var person in personen)
            {
                if (person.Id == null) { person.Id = person.Name + "_id"; }
                md.Personen.Add(person);
            }
            PflanzenbauData = md;
        }

        public void Add(params Data.Mittel[] mittel)
        {
            var md = PflanzenbauData;
            foreach (var mit in mittel)
            {
                // Without an Id a random Guid string is used, so ids differ between runs.
                if (mit.Id == null) { mit.Id = Guid.NewGuid().ToString(); }
                // The Mittel goes into the node that the lookup returns for its MittelGruppeIdTx
                // within the copy md.
                DataRetriever.GetMittelNodeByIdTx(md, mit.MittelGruppeIdTx).Mittel.Add(mit);
            }
            PflanzenbauData = md;
        }

        public void SetDefaultMittelHierarchy()
        {
            Einheit_l = new Data.Einheit { Id = "einheit_l", Name = "l", Faktor = 1, Art = Data.EinheitenArt.volumen };
            Einheit_kg = new Data.Einheit { Id = "einheit_kg", Name = "kg", Faktor = 1, Art = Data.EinheitenArt.masse };
            // Units are added and written back first. The data is read only afterwards, so writing
            // the hierarchy back keeps them.
            Add(Einheit_l, Einheit_kg);
            // Tree: ROOT holds Wasser; FERTILIZERS holds MINERAL with Mineralisch1;
            // PLANT_PROTECTANTS holds Herbizid with Herbizid1.
            var root = new Data.MittelNode() { Name = "ROOT" };
            var data = PflanzenbauData;
            root.SubNodes = new List<Data.MittelNode>() { 
                new Data.MittelNode() { Name = "Düngemittel", IdTx = "FERTILIZERS", SubNodes = new List<Data.MittelNode>()
                { 
                    new Data.MittelNode() { Name = "MINERAL", IdTx = "MINERAL", Mittel = new List<Data.Mittel>() 
                    { 
                        new Data.Mittel() { Name = "Mineralisch1", Einheit = Einheit_l, Id = "Mineralisch1_id" , MittelGruppeIdTx = "MINERAL"} 
                    } } 
                } }, 
                new Data.MittelNode() { Name = "Pflanzenschutzmittel", IdTx = "PLANT_PROTECTANTS", SubNodes = new List<Data.MittelNode>() 
                    { 
                        new Data.MittelNode() { Name = "Herbizid", IdTx = "Herbizid", Mittel = new List<Data.Mittel>()
                        {
                             new Data.Mittel() { Name = "Herbizid1", Einheit = Einheit_l, Id = "Herbizid1_id", MittelGruppeIdTx = "Herbizid" }
                        } }
                    } }
            };
            root.Mittel = new List<Data.Mittel>() { new Data.Mittel() { Name = "Wasser", MittelGruppeIdTx = "ROOT", Einheit = Einheit_l, Id = "Wasser_id" } };
            // Replaces any existing hierarchy completely.
            data.MittelHierarchy = root;
            PflanzenbauData = data;
        }

        public void CreateGeoSchlag(string name, PerpetualEngine.Location.Location loc)
        {
            // Point coordinates are stored as latitude, then longitude.
            var centroid = new GeoJsonFeature()
            {
                type = "Feature",
                properties = new Dictionary<string, object>() { { "prop0", "Centeroid" } },
                geometry = new GeoJsonPoint()
                {
                    type = "Point",
                    coordinates = new double[2] { loc.Latitude, loc.Longitude },
                },
            };
            // Square boundary 0.1 degrees on each side of the location, given as its four corners.
            var boundaries = new GeoJsonFeature()
            {
                type = "Feature",
                properties = new Dictionary<string, object>() { { "prop0", "Boundary" } },
                geometry = new GeoJsonPolygon()
                {
                    type = "Polygon",
                    coordinates = new double[][][]
                        {
                            new double[][]
                            {
                                new double[] { loc.Latitude - 0.1, loc.Longitude - 0.1 },
                                new double[] { loc.Latitude - 0.1, loc.Longitude + 0.1 },
                                new double[] { loc.Latitude + 0.1, loc.Longitude + 0.1 },
                                new double[] { loc.Latitude + 0.1, loc.Longitude - 0.1 }
                            }
                        }
                },
            };

            // The plot has only a name; Add derives its Id as name plus "_id" and sets the current
            // harvest year.
            Pflanzenbau.Data.Schlag[] schlag =
            {
                new Pflanzenbau.Data.Schlag
                {
                    Name = name,
                    GeoJsonFeatures = new GeoJsonFeatureCollection
                    {
                        features = new List<GeoJsonFeature>(){centroid, boundaries}
                    },
                }
            };
            Add(schlag);
        }

        /// <summary>
        /// Both units are set by SetDefaultMittelHierarchy and are null before it runs.
        /// </summary>
        public Data.Einheit Einheit_l { get; private set; }
        public Data.Einheit Einheit_kg { get; private set; }
    }
}
