/*
 * Turns one JSON document of master data into a ManagementData object. Convert parses the text
 * once and passes the parsed root to a chain of static converters. Each converter reads its own
 * top-level sections, such as FARMS, FIELDS, SEEDS, FERTILIZERS or OPERATION_ACTIVITIES, and
 * writes its own properties of the shared result. Sections are read through GetArrayProperty, so a
 * missing section gives an empty list instead of an error. Operation activities become Taetigkeit
 * objects whose template records resources, supplies, products and fields. ConvertTaetigkeit is
 * public and can also convert a single activity token on its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrabeTia;
using ManagementBase.Data;
using ManagementBase.GeoJson;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;
using Betrieb = Pflanzenbau.Data.Betrieb;

namespace Pflanzenbau
{
    public class FenriNiaToStammdatenConverter : FenriNiaConverter
    {
        /// <summary>
        /// The input must be a JSON object. JObject.Parse throws on malformed text or on any other
        /// top-level value, and nothing in this method catches that.
        /// </summary>
        public static ManagementData Convert(string stammdatenJson)
        {
            var result = new ManagementData();

            // The same constant becomes both AktuellesErntejahr and the Erntejahr of every Schlag
            // built in ConvertFarmsAndFields, so all fields share one crop year.
            const short dummyErntejahr = 123;
            result.AktuellesErntejahr = dummyErntejahr;

            var data = JObject.Parse(stammdatenJson);
            // Each step fills its own properties of result. Only ConvertEigeneTätigkeiten looks at
            // existing state (TaetigkeitHierarchy) before writing.
            ConvertFarmsAndFields(result, data, dummyErntejahr);
            ConvertRessources(result, data);
            ConvertCropsAndSeeds(result, data);
            ConvertMittel(result, data);
            ConvertEigeneTätigkeiten(result, data);
            ConvertMetaInformation(result, data);
            // Each FEATURES entry is stored through ToString. A string entry keeps its plain text,
            // while an object entry becomes its JSON text.
            result.Features = GetArrayProperty(data, "FEATURES").Select(f => f.ToString()).ToList();
            // AddAllUnits runs last, on the result after every section has been converted.
            AddAllUnits(result);

            return result;
        }

        /// <summary>
        /// Builds the list of crops currently grown on one field, which holds at most one entry. An
        /// active currentSeed wins and gives both the variety id and the culture id. Only when
        /// there is no active seed does an active currentCrop give a culture id alone. A field with
        /// neither gets an empty list.
        /// </summary>
        private static List<AngebauteFrucht> GetAngebauteFrucht(JToken v)
        {
            var result = new List<AngebauteFrucht>();

            var currentSeed = v["currentSeed"];
            var currentCrop = v["currentCrop"];

            // HasValues rules out an empty object or a JSON null before "active" is read from it.
            if (currentSeed != null && currentSeed.HasValues && currentSeed.Value<bool>("active"))
            {
                result.Add(new AngebauteFrucht
                {
                    SorteId = currentSeed.Value<string>("id"),
                    FruchtId = currentSeed.Value<string>("cultureId"),
                });
            }
            else if (currentCrop != null && currentCrop.HasValues && currentCrop.Value<bool>("active"))
            {
                result.Add(new AngebauteFrucht
                {
                    FruchtId = currentCrop.Value<string>("id"),
                });
            }

            return result;
        }

        private static void ConvertFarmsAndFields(ManagementData result, JObject data, short dummyErntejahr)
        {
            result.Betriebe = GetArrayProperty(data, "FARMS")
                .Select(v => new Betrieb()
                {
                    Name = v.Value<string>("name"),
                    Id = v.Value<string>("id"),
                })
                .ToList();

            // Field groups keep only the ids of their nested fields, so they refer to Schlag
            // objects by Id rather than holding them.
            result.SchlagGruppen = GetArrayProperty(data, "FIELDGROUPS")
                .Select(group => new SchlagGruppe
                {
                    Name = group["name"].ToString(),
                    SchlagIds = GetArrayProperty(group, "fields").Select(v => v.Value<string>("id")).ToList(),
                })
                .ToList();

            // Nummer comes from "fieldId" while Id comes from "id". The geometry comes from
            // ConvertGeoJson and is null when it is absent, is not a polygon, or cannot be read.
            result.Schlaege = GetArrayProperty(data, "FIELDS")
                .Select(v => new Schlag
                {
                    Name = v.Value<string>("name"),
                    Id = v.Value<string>("id"),
                    Nummer = v.Value<string>("fieldId"),
                    Flaeche = v.Value<double>("sizeOfArea"),
                    BetriebId = v.Value<string>("farmId"),
                    Erntejahr = dummyErntejahr,
                    GeoJsonFeatures = ConvertGeoJson(v["geometry"]),
                    AktuelleFruechte = GetAngebauteFrucht(v),
                })
                .ToList();
        }

        private static void ConvertRessources(ManagementData result, JObject data)
        {
            // Every person is marked as a documentation resource; the machines below do not get
            // that flag here. Name is read from lastName and Vorname from firstName.
            result.Personen = GetArrayProperty(data, "PERSONS")
                .Select(v => new Person
                {
                    Name = v.Value<string>("lastName"),
                    Vorname = v.Value<string>("firstName"),
                    Id = v.Value<string>("id"),
                    Leistungseinheit = ConvertEinheit(v.Value<string>("unit")),
                    IsDocumentationResource = true,
                })
                .ToList();

            result.Maschinen = GetArrayProperty(data, "MACHINES")
                .Select(v => new Maschine
                {
                    Name = v.Value<string>("name"),
                    Id = v.Value<string>("id"),
                    Leistungseinheit = ConvertEinheit(v.Value<string>("unit")),
                })
                .ToList();
        }

        private static void ConvertCropsAndSeeds(ManagementData result, JObject data)
        {
            // Maps each culture id to the distinct harvest units of its seeds, in first-seen
            // order; seeds without a cultureId are skipped. Example: seeds of culture "c1" with
            // harvestUnit MASS_KG, MASS_KG and MASS_DT give ("c1", [MASS_KG, MASS_DT]).
            var culturesUnits = GetArrayProperty(data, "SEEDS")
                .Where(s => s.Value<string>("cultureId") != null)
                .GroupBy(s => s.Value<string>("cultureId"))
                .Select(g => new Tuple<string, List<string>>(
                    g.Key.ToString(),
                    g.Select(e => e.Value<string>("harvestUnit")).Distinct().ToList()
                ))
                .ToList();

            result.Fruechte = new List<Frucht>();
            // A culture's harvest unit is the first unit listed for it in culturesUnits, so "c1"
            // above gets MASS_KG. A culture with no seeds, or whose first unit is null, falls back
            // to MASS_DT. UUID is set to the same value as Id, and the color goes through
            // ParseColor.
            result.Fruechte = GetArrayProperty(data, "CULTURES")
                .Select(v => new Frucht
                {
                    Name = v.Value<string>("name"),
                    Id = v.Value<string>("id"),
                    UUID = v.Value<string>("id"), // UUID == Id
                    EinheitErnteHP = ConvertEinheit(
                        culturesUnits.FirstOrDefault(u => u.Item1 == v.Value<string>("id"))?.Item2
                            .FirstOrDefault()
                        ?? "MASS_DT"
                    ),
                    Farbe = ParseColor(v.Value<string>("color")),
                    Kuerzel = v.Value<string>("abbrFruit"),
                })
                .ToList();

            // A Sorte's Name comes from displayName and its ShortName from name. Its UUID takes
            // catalogId, which may repeat across seeds and is cleared on the next line when it
            // does.
            result.Sorten = GetArrayProperty(data, "SEEDS")
                .Select(v => new Sorte
                {
                    Name = v.Value<string>("displayName"),
                    ShortName = v.Value<string>("name"),
                    Id = v.Value<string>("id"),
                    UUID = v.Value<string>("catalogId"),
                    FruchtId = v.Value<string>("cultureId"),
                    EinheitSaatgut = ConvertEinheit(v.Value<string>("unit")),
                })
                .ToList();
            // Only Sorten go through this deduplication; Fruechte and Mittel keep the UUIDs they
            // were given.
            RemoveMultipleUUIDs(result.Sorten);
        }

        /// <summary>
        /// this is a hack used for the conversion from FenriNia to AMB
        /// if the same UUID is assigned to multiple objects, we don't save it,
        /// because we don't know which to use for knowing this.
        /// </summary>
        public static void RemoveMultipleUUIDs<T>(List<T> data)
            where T : Stammdatum
        {
            // Groups the items by UUID and collects every value held by more than one item. All
            // items that carry such a value get UUID null, not just the extra ones. Example: UUIDs
            // A, A, B become null, null, B.
            var multipleUUIDs =
                data.GroupBy(d => d.UUID)
                    .Where(g => g.Count() > 1)
                    .Select(g => g.Key) // UUID
                    .ToArray();

            foreach (var e in data.Where(e => multipleUUIDs.Contains(e.UUID)))
            {
                e.UUID = null;
            }
        }

        /// <summary>
        /// Accepts only a '#' followed by hex digits. For example, "#FF0000" parses to 16711680.
        /// Null or empty text, a missing '#', non-hex digits, or more than eight digits (which
        /// overflow int) all give null.
        /// </summary>
        private static int? ParseColor(string str)
        {
            int result;
            if (!string.IsNullOrEmpty(str) && str.First() == '#' && int.TryParse(str.Substring(1),
                NumberStyles.HexNumber, null, out result))
            {
                return result;
            }

            return null;
        }

        private static void ConvertMittel(ManagementData result, JObject data)
        {
            // Fertilizers are grouped by their "type" value. Each group becomes a MittelNode whose
            // IdTx is the raw type and whose Name is its translation. Each Mittel stores that
            // group in MittelGruppeIdTx and takes its UUID from catalogId.
            var fertilizerNodes = GetArrayProperty(data, "FERTILIZERS")
                .GroupBy(f => f["type"])
                .Select(g => new MittelNode
                {
                    Name = LanguageTranslation.Translate(g.Key.ToString()),
                    IdTx = g.Key.ToString(),
                    Mittel = g.Select(v => new Mittel
                    {
                        Name = v.Value<string>("name"),
                        Id = v.Value<string>("id"),
                        UUID = v.Value<string>("catalogId"),
                        MittelGruppeIdTx = g.Key.ToString(),
                        Einheit = ConvertEinheit(v.Value<string>("unit")),
                    }).ToList()
                })
                .ToList();

            // The BASE group is taken out of the fertilizer sub-nodes, and its Mittel are later
            // attached directly to the root instead of under FERTILIZERS. The loop stops at the
            // first match, so removing from the list inside the loop does not skip elements.
            MittelNode dataBaseGroup = null;
            for (var i = 0; i < fertilizerNodes.Count; i++)
            {
                if (fertilizerNodes[i].IdTx == "BASE")
                {
                    dataBaseGroup = fertilizerNodes[i];
                    fertilizerNodes.Remove(dataBaseGroup);
                    break;
                }
            }

            // Plant protectants are grouped by "scope" rather than "type" and named from
            // "tradename". This query is lazy and only runs when ToList is called while the
            // hierarchy is built.
            var plantProtectionNodes = GetArrayProperty(data, "PLANT_PROTECTANTS")
                .GroupBy(p => p["scope"])
                .Select(g => new MittelNode
                {
                    Name = LanguageTranslation.Translate(g.Key.ToString()),
                    IdTx = g.Key.ToString(),
                    Mittel = g.Select(v => new Mittel
                    {
                        Name = v.Value<string>("tradename"),
                        Id = v.Value<string>("id"),
                        UUID = v.Value<string>("catalogId"),
                        MittelGruppeIdTx = g.Key.ToString(),
                        Einheit = ConvertEinheit(v.Value<string>("unit")),
                    }).ToList()
                });

            // The result is a three-level tree: ROOT, then the two fixed category nodes
            // FERTILIZERS and PLANT_PROTECTANTS, then one node per group. Without a BASE group the
            // root gets an empty Mittel list rather than null.
            result.MittelHierarchy = new MittelNode
            {
                Name = "ROOT",
                SubNodes = new List<MittelNode>
                {
                    new MittelNode
                    {
                        Name = Translate.Duengemittel,
                        IdTx = "FERTILIZERS",
                        SubNodes = fertilizerNodes.ToList(),
                    },
                    new MittelNode
                    {
                        Name = Translate.Pflanzenschutzmittel,
                        IdTx = "PLANT_PROTECTANTS",
                        SubNodes = plantProtectionNodes.ToList(),
                    },
                },
                Mittel = dataBaseGroup?.Mittel ?? new List<Mittel>(),
            };
        }

        private static void ConvertEigeneTätigkeiten(ManagementData result, JObject data)
        {
            // The ROOT node is created only when no hierarchy exists yet. An existing hierarchy
            // keeps its nodes, and the converted activities are appended to its Taetigkeiten.
            if (result.TaetigkeitHierarchy == null)
            {
                result.TaetigkeitHierarchy = new TaetigkeitNode()
                {
                    Name = "ROOT",
                    Taetigkeiten = new List<Taetigkeit>()
                };
            }

            // ConvertTätigkeiten always returns a List<Taetigkeit>, so this cast gives a list. A
            // missing or non-array OPERATION_ACTIVITIES gives an empty list and adds nothing.
            var taetigkeiten =
                ConvertTätigkeiten(data["OPERATION_ACTIVITIES"] as JArray) as List<Taetigkeit>;

            foreach (var taetigkeit in taetigkeiten)
            {
                result.TaetigkeitHierarchy.Taetigkeiten.Add(taetigkeit);
            }
        }

        /// <summary>
        /// used to convert given operation activity into AMB Taetigkeit
        /// </summary>
        /// <param name="taetigkeiten">Array of FenriNia operation-activities</param>
        /// <returns>List of AMB Taetigkeit</returns>
        public static object ConvertTätigkeiten(JArray taetigkeiten)
        {
            // Converts each element in array order. A null array returns an empty list, not null.
            // The declared return type is object, so callers must cast the result.
            var eigeneTaetigkeiten = new List<Taetigkeit>();

            if (taetigkeiten != null)
            {
                foreach (var taetigkeit in taetigkeiten)
                    eigeneTaetigkeiten.Add(ConvertTaetigkeit(taetigkeit));
            }

            return eigeneTaetigkeiten;
        }

        /// <summary>
        /// Converts one FenriNia operation activity into an AMB Taetigkeit with its template.
        /// </summary>
        public static Taetigkeit ConvertTaetigkeit(JToken taetigkeit)
        {
                {
                    // Builds one Taetigkeit from one activity token. Its Template is a new
                    // PflanzenbauDokumentation linked back through TaetigkeitId. The template is
                    // then filled from the token's optional parts in turn: status, comment,
                    // resources, startDate, supplies, products and assets. Each part is skipped
                    // when it is absent.
                    var eigeneTaetigkeit = new Taetigkeit();

                    eigeneTaetigkeit.Name = taetigkeit.Value<string>("activityName");
                    eigeneTaetigkeit.Id = taetigkeit.Value<string>("id");

                    eigeneTaetigkeit.Template = new PflanzenbauDokumentation();
                    eigeneTaetigkeit.Template.TaetigkeitId = eigeneTaetigkeit.Id;

                    // Every entry of "activities" becomes its string form. A missing or non-array
                    // value gives an empty array, never null.
                    eigeneTaetigkeit.AuswahlFelder =
                        ((taetigkeit["activities"]) as JArray)?.Select(js => $"{js}").ToArray() ?? new string[0];


                    // Only activities in planning get a PlanungsGUID, and it is set to the
                    // activity's own id.
                    if (taetigkeit["status"]?.ToString() == "INPLANNING")
                    {
                        eigeneTaetigkeit.Template.PlanungsGUID = eigeneTaetigkeit.Id;
                    }

                    var comment = taetigkeit["comment"];
                    // The remark is read from a nested object, the "comment" field inside
                    // "comment". A plain string or an empty object here has no child values and is
                    // ignored.
                    if (comment != null && comment.HasValues)
                    {
                        eigeneTaetigkeit.Template.Bemerkung = comment.Value<string>("comment");
                    }

                    var resources = (taetigkeit["resources"] as JArray);
                    if (resources != null && resources.Any())
                    {
                        foreach (var resource in resources)
                        {
                            var type = resource.Value<string>("resourceType");
                            var resourceId = resource.Value<string>("resourceId");
                            var einheit = ConvertEinheit(resource.Value<string>("unit"));

                            // Only PERSON and MACHINE resources are recorded; other resource types
                            // are dropped without notice.
                            switch (type)
                            {
                                case "PERSON":
                                    // Stunden copies amount only when the unit id is TIME_H and is
                                    // 0 otherwise. For example, amount 2.5 in TIME_H gives
                                    // Leistungswert 2.5 and Stunden 2.5. FlaecheInHa starts as
                                    // workedArea.
                                    eigeneTaetigkeit.Template.Personen.Add(new PersonReference
                                    {
                                        PersonId = resourceId,
                                        Leistungseinheit = einheit,
                                        Leistungswert = resource.Value<double>("amount"),
                                        Stunden =
                                            einheit?.Id == "TIME_H" ? resource.Value<double>("amount") : 0,
                                        FlaecheInHa = resource.Value<double>("workedArea"),
                                    });

                                    // With an area unit, the performance value is itself the
                                    // worked area, so amount replaces workedArea. For example,
                                    // amount 12 with workedArea 10 leaves FlaecheInHa at 12.
                                    // Last() returns the reference just added.
                                    if (einheit?.Art == EinheitenArt.fläche)
                                    {
                                        var person = eigeneTaetigkeit.Template.Personen.Last();
                                        person.FlaecheInHa = person.Leistungswert;
                                    }
                                    break;
                                case "MACHINE":
                                    eigeneTaetigkeit.Template.Maschinen.Add(new MaschineReference
                                    {
                                        MaschineId = resourceId,
                                        Leistungseinheit = einheit,
                                        Leistungswert = resource.Value<double>("amount"),
                                        Stunden =
                                            einheit?.Id == "TIME_H" ? resource.Value<double>("amount") : 0,
                                        FlaecheInHa = resource.Value<double>("workedArea"),
                                    });

                                    // Same rule as for persons: with an area unit, amount becomes
                                    // the machine's worked area.
                                    if (einheit?.Art == EinheitenArt.fläche)
                                    {
                                        var maschine = eigeneTaetigkeit.Template.Maschinen.Last();
                                        maschine.FlaecheInHa = maschine.Leistungswert;
                                    }
                                    break;
                            }
                        }
                    }

                    var startDate = taetigkeit["startDate"];
                    if (startDate != null)
                    {
                        // startDate holds Unix time in milliseconds. A value that does not parse
                        // leaves timestamp at 0, and zero or negative values leave Zeitpunkt
                        // unset. For example, 86400000 is one day after the epoch in UTC and is
                        // then converted to local time.
                        long.TryParse(startDate.ToString(), out var timestamp);
                        if (timestamp > 0)
                        {
                            eigeneTaetigkeit.Template.Zeitpunkt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                                .AddMilliseconds(timestamp).ToLocalTime();
                        }
                    }

                    var supplies = (taetigkeit["supplies"] as JArray);
                    if (supplies != null && supplies.Any())
                    {
                        foreach (var supply in supplies)
                        {
                            var type = supply.Value<string>("supplyType");
                            var supplyId = supply.Value<string>("supplyId");
                            var amount = 0.0;
                            // A missing or non-convertible amountPerArea throws here, the
                            // exception is swallowed, and the amount stays at 0.
                            try
                            {
                                amount = supply.Value<double>("amountPerArea");
                            }
                            catch (Exception)
                            {
                            }

                            // MASS_KG is the unit kept when reading or converting "unit" throws;
                            // otherwise the converted unit replaces it.
                            var einheit = ConvertEinheit("MASS_KG");
                            try
                            {
                                einheit = ConvertEinheit(supply.Value<string>("unit"));
                            }
                            catch (Exception)
                            {
                            }

                            // Plant protectants and fertilizers both become MittelReference
                            // entries. A SEED supply sets the single AussaatSorte, so with several
                            // seeds the last one wins. Other supply types are ignored.
                            switch (type)
                            {
                                case "PLANTPROTECTANT":
                                case "FERTILIZER":
                                    eigeneTaetigkeit.Template.Mittel.Add(new MittelReference
                                    {
                                        MittelId = supplyId,
                                        EinheitId = einheit.Id,
                                        MengeProHa = amount,
                                    });
                                    break;
                                case "SEED":
                                    eigeneTaetigkeit.Template.AussaatSorte = new AussaatSorteReference
                                    {
                                        EinheitId = einheit.Id,
                                        SorteId = supplyId,
                                        MengeProHa = amount,
                                    };
                                    break;
                            }
                        }
                    }

                    // Each product overwrites ErnteFrucht and HarvestType, so only the last
                    // product in the array remains. HarvestType keeps the raw product object, or
                    // null when the product is not a JSON object.
                    var products = taetigkeit["products"] as JArray ?? new JArray();
                    foreach (var product in products)
                    {
                        var productId = product.Value<string>("productId");

                        eigeneTaetigkeit.Template.ErnteFrucht = new ErnteFruchtReference
                        {
                            FruchtId = productId,
                            EinheitId = ConvertEinheit(product.Value<string>("unit"))?.Id,
                        };

                        eigeneTaetigkeit.Template.HarvestType = product as JObject;
                    }

                    var betriebsmittel = taetigkeit["assets"] as JArray ?? new JArray();

                    // Only assets of type FIELD are linked as Schlag references, with their
                    // "amount" stored as BearbeitungsFlaecheInHa.
                    foreach (var schlagToken in betriebsmittel)
                    {
                        if (schlagToken["assetType"].ToString().Equals("FIELD"))
                        {
                            eigeneTaetigkeit.Template.Schlaege.Add(new SchlagReference()
                            {
                                SchlagId = schlagToken["id"].ToString(),
                                BearbeitungsFlaecheInHa = schlagToken.Value<double>("amount")
                            });
                        }
                    }
                    return eigeneTaetigkeit;
                }
        }
        private static void ConvertMetaInformation(ManagementData result, JObject data)
        {
            result.MetaInformation = new MetaInformation();

            // A missing METAINFORMATION section is replaced by an empty object, so ConvertCurrency
            // still runs and returns its default.
            var metaInformation = data["METAINFORMATION"];
            if (metaInformation == null)
            {
                metaInformation = JToken.Parse("{}");
            }

            result.MetaInformation.Waehrung = ConvertCurrency(metaInformation);
        }

        private static string ConvertCurrency(JToken metaInformation)
        {
            // Without a currencyUnit the currency is the euro sign; otherwise the code is passed
            // through LanguageTranslation.Translate.
            var currency = metaInformation.Value<string>("currencyUnit");

            if (currency == null)
            {
                return "€";
            }

            return LanguageTranslation.Translate(currency);
        }

        /// <summary>
        /// Accepts only a GeoJSON Polygon token and wraps it in a FeatureCollection holding one
        /// feature with the property prop0 set to Boundary. A null token, a plain value or any
        /// other geometry type returns null.
        /// </summary>
        private static GeoJsonFeatureCollection ConvertGeoJson(JToken token)
        {
            try
            {
                if (token == null)
                    return null;
                if (token is JValue)
                    return null;
                if (token["type"] == null || (string) token["type"] != "Polygon")
                    return null;

                var featureGrandparent = (JArray) token["coordinates"];
                var featureCollection = new GeoJsonFeatureCollection
                {
                    type = "FeatureCollection",
                    features = new List<GeoJsonFeature>(),
                };

                var feature = new GeoJsonFeature
                {
                    type = "Polygon",
                    properties = new Dictionary<string, object>(),
                };
                feature.properties.Add("prop0", "Boundary");
                var polygon = new GeoJsonPolygon
                {
                    type = "Polygon",
                };

                feature.geometry = polygon;
                polygon.coordinates = new double[featureGrandparent.Count][][];

                // Copies the polygon ring by ring: the outer array holds rings, and each ring
                // holds positions.
                for (var p = 0; p < featureGrandparent.Count; p++)
                {
                    var featureParent = (JArray) featureGrandparent[p];
                    var featureChild = new double[featureParent.Count][];
                    polygon.coordinates[p] = featureChild;

                    for (var i = 0; i < featureParent.Count; i++)
                    {
                        var tokenValues = (JArray) featureParent[i];
                        // The two numbers of each position are swapped, so an input of [10.5,
                        // 52.1] is stored as [52.1, 10.5].
                        featureChild[i] = new[]
                        {
                            (double) tokenValues[1],
                            (double) tokenValues[0]
                        };
                    }
                }

                featureCollection.features.Add(feature);
                return featureCollection;
            }
            catch (Exception e)
            {
                // Malformed coordinates, such as non-arrays, non-numbers or positions with fewer
                // than two values, throw during the copy. The exception is reported as a warning
                // and the field gets no geometry.
                Report.Warning("FenriNiaToStammdatenConverter GeoJson", e);
                return null;
            }
        }

        /// <summary>
        /// Returns the named child as a sequence of tokens, or an empty list when the child is
        /// missing, so callers can run LINQ on it without null checks.
        /// </summary>
        private static IEnumerable<JToken> GetArrayProperty(JToken token, string name)
        {
            if (token[name] != null)
                return token[name];

            return new List<JToken>();
        }
    }
}
