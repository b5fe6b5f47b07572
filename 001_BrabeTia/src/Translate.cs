/*
 * Each property returns the English text when the current culture's two-letter language is en, and
 * the German one otherwise. The culture is read once, when the class is first used, so a later
 * culture change has no effect on these texts.
 */
using System.Globalization;

namespace BrabeTia;

/// The framework's own texts, German unless the device language is English.
public static class Translate
{
    static readonly bool en = CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en";

    /// <summary>
    /// Both languages use the same word here.
    /// </summary>
    public static string Start => en ? "Start" : "Start";
    public static string Stop => en ? "Stop" : "Stopp";
    public static string Abbrechen => en ? "Cancel" : "Abbrechen";
    public static string Schlagauswahl => en ? "Field selection" : "Schlagauswahl";
    public static string Std => en ? "h" : "Std";
    public static string Stunden => en ? "hours" : "Stunden";
    public static string PositionUnbekannt => en ? "Position unknown" : "Position unbekannt";
    /// <summary>
    /// This text names the settings path to the location permission; the shorter text below does
    /// not.
    /// </summary>
    public static string BitteStellenSieSicherDassIhrePositionVerwendenDarfEinstellungenDatenschutzOrtungsdienste => en
        ? "Please make sure the app may use your position (Settings > Privacy > Location Services)."
        : "Bitte stellen Sie sicher, dass die App Ihre Position verwenden darf (Einstellungen > Datenschutz > Ortungsdienste).";
    public static string BitteStellenSieSicherDassStandortVerwendetWerdenDarf => en
        ? "Please make sure the location may be used."
        : "Bitte stellen Sie sicher, dass der Standort verwendet werden darf.";
}
