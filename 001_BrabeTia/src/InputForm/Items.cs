/*
 * Defines the concrete rows a form shows: labels, headlines, spacing, HTML, buttons and toolbar
 * actions, text, number, duration and date inputs, a date with a running timer, and a from/to date
 * pair. The input items share one pattern: Input parses the user's text in the current culture,
 * returns false when the item is disabled or the text does not parse, and otherwise stores the
 * result through the Value setter. Where an item has a change event, its setter raises it only
 * when the value really differs.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using BrabeTia.Geo;

namespace BrabeTia.InputForm;

/// A row with a name and one or more summary lines.
public class LabelItem : FormItem
{
    /// Font file (without ".ttf") holding the icon glyphs.
    public static string IconFont = "AppIcon";

    /// <summary>
    /// Starts with one null line so Summaries is never empty and the Summary getter always has an
    /// element to read.
    /// </summary>
    string[] summaries = { null };

    public LabelItem()
    {
    }

    public LabelItem(string name) : base(name)
    {
    }

    public LabelItem(string name, string summary) : base(name)
    {
        Summary = summary;
    }

    public LabelItem(string name, object data) : base(name)
    {
        Data = data;
    }

    /// nameIsHtml: the name holds markup such as <b>..</b>.
    public LabelItem(string name, bool nameIsHtml) : base(name)
    {
        NameIsHtml = nameIsHtml;
    }

    public bool NameIsHtml { get; }

    /// Never empty; the first line is Summary.
    public string[] Summaries => summaries;

    public override string Summary
    {
        get => summaries[0];
        // Setting Summary drops any further lines and leaves exactly one.
        set => summaries = new[] { value };
    }

    public void SetSummaries(string[] lines)
    {
        // An empty array falls back to the single null line; any other array is stored as the
        // given reference.
        summaries = lines.Length == 0 ? new string[] { null } : lines;
    }
}

public class HeadlineItem : FormItem
{
    public HeadlineItem(string text) : base(text)
    {
    }
}

/// Vertical space of the given height.
public class SpaceItem : FormItem
{
    public SpaceItem(int height) : base("")
    {
        Height = height;
    }

    public int Height { get; }
}

public class HtmlItem : FormItem
{
    public HtmlItem(string html) : this(html, false)
    {
    }

    /// scripted: the page runs its own scripts (charts).
    public HtmlItem(string html, bool scripted) : base("")
    {
        Html = html;
        Scripted = scripted;
    }

    public string Html { get; set; }
    public bool Scripted { get; }
    public override string ValueText => Html;
}

public class ButtonItem : FormItem
{
    public ButtonItem(string name) : base(name)
    {
    }

    public ButtonItem(string name, Action tapped) : base(name)
    {
        Tapped = tapped;
    }

    /// <summary>
    /// A public field, so callers can replace the handler or add more with +=.
    /// </summary>
    public Action Tapped;

    public override void Tap()
    {
        if (Enabled)
            Tapped?.Invoke();
    }
}

/// A toolbar action of a form, also usable as a list row. Tapped may be set, added to and invoked from outside.
public class ActionItem : FormItem
{
    public ActionItem(string name) : base(name)
    {
    }

    public ActionItem(string name, Action tapped) : this(name, tapped, true)
    {
    }

    /// showsNext: the row leads on to another page (drawn with an arrow).
    public ActionItem(string name, Action tapped, bool showsNext) : base(name)
    {
        Tapped = tapped;
        ShowsNext = showsNext;
    }

    public bool ShowsNext { get; }

    public Action Tapped;

    public override void Tap()
    {
        if (Enabled)
            Tapped?.Invoke();
    }
}

/// An action switching between an on and an off icon.
public class ToggleActionItem : ActionItem
{
    readonly char iconOn, iconOff;
    bool on;

    public ToggleActionItem(char iconOn, char iconOff) : base("")
    {
        this.iconOn = iconOn;
        this.iconOff = iconOff;
        // The toggle starts off, showing the off icon.
        Icon = iconOff;
    }

    public bool On
    {
        get => on;
        set
        {
            on = value;
            // The icon follows the state whether On is set from code or by a tap.
            Icon = value ? iconOn : iconOff;
        }
    }

    public override void Tap()
    {
        if (!Enabled)
            return;
        // The state flips before base.Tap, so the Tapped handler already sees the new On value.
        On = !On;
        base.Tap();
    }
}

/// Starts the device's navigation app towards Location.
public class LaunchNavigationItem : ActionItem
{
    public LaunchNavigationItem(string name) : base(name)
    {
        // Tapped is preset to Launch; assigning Tapped later replaces it.
        Tapped = Launch;
    }

    public Coordinate Location { get; set; }
    public string PinLabel { get; set; }

    void Launch()
    {
        // Builds a geo URI carrying the point and label in the q parameter; invariant culture
        // keeps the decimal point, and escaping keeps spaces or parentheses in the label from
        // breaking the query. Example: 48.2, 16.37 with label "Main Square" gives
        // "geo:0,0?q=48.2,16.37(Main%20Square)".
        if (Location != null)
            UrlOpener.Open(string.Format(CultureInfo.InvariantCulture, "geo:0,0?q={0},{1}({2})", Location.Latitude, Location.Longitude, Uri.EscapeDataString(PinLabel ?? "")));
    }
}

public class TextItem : FormItem
{
    string value;

    public TextItem(string name) : this(name, false)
    {
    }

    public TextItem(string name, bool multiLine, int lineCount = 1) : base(name)
    {
        MultiLine = multiLine;
        LineCount = lineCount;
    }

    public bool MultiLine { get; }
    public int LineCount { get; }
    public bool Editable { get; set; } = true;
    public bool Autocorrect { get; set; } = true;
    public bool Autocapitalize { get; set; } = true;
    public bool IsPassword { get; set; }

    public event Action ValueChanged = delegate { };

    public string Value
    {
        get => value;
        set
        {
            // Repeated input of the same text raises no ValueChanged.
            if (this.value == value)
                return;
            this.value = value;
            ValueChanged();
        }
    }

    /// <summary>
    /// Masks a password with one star per character, e.g. "abc" shows as "***"; null or empty
    /// values are returned unchanged.
    /// </summary>
    public override string ValueText => IsPassword && !string.IsNullOrEmpty(value) ? new string('*', value.Length) : value;

    public override bool Input(string text)
    {
        // A read-only or disabled item rejects input and keeps its value.
        if (!Editable || !Enabled)
            return false;
        Value = text;
        return true;
    }
}

/// A number input; bounds apply to user input.
public class DoubleEntryItem : FormItem
{
    double value;

    public DoubleEntryItem(string name) : this(name, 0)
    {
    }

    public DoubleEntryItem(string name, double initial) : base(name)
    {
        value = initial;
    }

    public int NumberOfDisplayedDecimals { get; set; } = 2;
    public double LowerBound { get; set; } = double.MinValue;
    public double UpperBound { get; set; } = double.MaxValue;

    public event Action ValueChanged = delegate { };

    public double Value
    {
        get => value;
        set
        {
            if (this.value == value)
                return;
            this.value = value;
            ValueChanged();
        }
    }

    /// <summary>
    /// "F" plus the decimals count, e.g. 3.14159 with 2 decimals shows as "3.14" (separator from
    /// the current culture).
    /// </summary>
    public override string ValueText => value.ToString("F" + NumberOfDisplayedDecimals, CultureInfo.CurrentCulture);

    public override bool Input(string text)
    {
        if (!Enabled || !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var number))
            return false;
        // Out-of-range input is clamped, not rejected: with bounds 0 and 10, "12" stores 10 and
        // "-3" stores 0. The Value setter itself does not clamp.
        Value = Math.Min(UpperBound, Math.Max(LowerBound, number));
        return true;
    }
}

/// A time-span input.
public class DurationItem : FormItem
{
    TimeSpan value;

    public DurationItem(string name) : base(name)
    {
    }

    public bool ShowTimer { get; set; } = true;

    public event Action<TimeSpan> ValueChanged = delegate { };

    public TimeSpan Value
    {
        get => value;
        set
        {
            if (this.value == value)
                return;
            this.value = value;
            ValueChanged(value);
        }
    }

    /// <summary>
    /// Shares the hours:minutes format of DatumDauerItem.
    /// </summary>
    public override string ValueText => DatumDauerItem.FormatDuration(value);

    public override bool Input(string text)
    {
        // TimeSpan text such as "1:30" parses as one hour thirty minutes.
        if (!Enabled || !TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out var span))
            return false;
        Value = span;
        return true;
    }
}

public class DateTimeItem : FormItem
{
    public DateTimeItem(string name) : base(name)
    {
    }

    /// <summary>
    /// Defaults to the moment the item was created.
    /// </summary>
    public DateTime Value { get; set; } = DateTime.Now;

    public override string ValueText => Value.ToString("g", CultureInfo.CurrentCulture);

    public override bool Input(string text)
    {
        if (!Enabled || !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
            return false;
        Value = date;
        return true;
    }
}

/// Date of work plus a duration that a timer can count up.
public class DatumDauerItem : FormItem
{
    TimeSpan duration;
    /// <summary>
    /// Non-null exactly while the timer runs; IsTimerRunning and Tick both depend on it.
    /// </summary>
    DateTime? lastTick;
    System.Threading.Timer ticker;

    public DatumDauerItem(string name) : base(name)
    {
    }

    public DateTime Value { get; set; } = DateTime.Now;

    public event Action Started = delegate { };
    public event Action Stopped = delegate { };
    public event Action<TimeSpan> DurationValueChanged = delegate { };

    public TimeSpan DurationValue
    {
        get => duration;
        set
        {
            if (duration == value)
                return;
            duration = value;
            DurationValueChanged(value);
        }
    }

    public bool IsTimerRunning => lastTick.HasValue;

    /// The instant up to which DurationValue counts the running timer; null while stopped.
    public DateTime? LastTick => lastTick;

    public string LocalizedValue => Value.ToString("d", CultureInfo.CurrentCulture);

    public string LocalizeDurationValue => FormatDuration(DurationValue);

    public override string ValueText => LocalizedValue + ", " + LocalizeDurationValue;

    /// <summary>
    /// Uses total hours, so spans past a day keep counting: 26 h 5 min shows as "26:05".
    /// </summary>
    internal static string FormatDuration(TimeSpan span) => string.Format("{0}:{1:00}", (int)span.TotalHours, Math.Abs(span.Minutes));

    public virtual Task<bool> Start()
    {
        // Starting a running timer again changes nothing, and the result is always a completed
        // true.
        if (!IsTimerRunning)
        {
            lastTick = DateTime.Now;
            StartTicking();
            Started();
        }
        return Task.FromResult(true);
    }

    public virtual void Stop()
    {
        if (!IsTimerRunning)
            return;
        // The final Tick adds the time since the last tick before lastTick is cleared; otherwise
        // up to a second would be lost.
        Tick();
        lastTick = null;
        StopTicking();
        Stopped();
    }

    /// Restarts a timer that ran until lastTick, counting the time since then.
    public void Resume(DateTime lastTick)
    {
        // The Tick adds the whole gap from lastTick to now, e.g. a lastTick ten minutes ago adds
        // ten minutes. Per-second updates only begin once StartTicking is called.
        this.lastTick = lastTick;
        Tick();
    }

    /// Keeps DurationValue current every second while the timer runs (the form is visible).
    public void StartTicking()
    {
        if (ticker == null)
            ticker = new System.Threading.Timer(_ => UIThread.Run(Tick), null, 1000, 1000);
    }

    public void StopTicking()
    {
        ticker?.Dispose();
        // Clearing the field lets a later StartTicking create a new timer.
        ticker = null;
    }

    void Tick()
    {
        if (!lastTick.HasValue)
            return;
        var now = DateTime.Now;
        // Adds only the time since the last tick and then moves lastTick to now, so each interval
        // is counted once: a lastTick of 12:00:00 and a now of 12:00:01.2 add 1.2 s.
        var elapsed = now - lastTick.Value;
        lastTick = now;
        DurationValue = duration + elapsed;
    }

    public override bool Input(string text)
    {
        if (!Enabled)
            return false;
        // Duration parsing is tried first, so text such as "1:30" sets the duration; only text
        // that is no TimeSpan can set the date.
        if (TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out var span))
            DurationValue = span;
        else if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
            Value = date;
        else
            return false;
        return true;
    }
}

/// A from/to date pair; a row of a single selection (e.g. a custom period).
public class DoubleDateItem : SelectableItem
{
    DateTime left, right;

    /// <summary>
    /// Named "from - to" with style None, so a tap only reports itself and never changes selection.
    /// </summary>
    public DoubleDateItem(string leftLabel, DateTime left, string rightLabel, DateTime right) : base(leftLabel + " - " + rightLabel, SelectionStyle.None)
    {
        LeftLabel = leftLabel;
        RightLabel = rightLabel;
        this.left = left;
        this.right = right;
    }

    public string LeftLabel { get; }
    public string RightLabel { get; }

    public event Action LeftDateValueChanged = delegate { };
    public event Action RightDateValueChanged = delegate { };

    public DateTime LeftDate
    {
        get => left;
        set
        {
            if (left == value)
                return;
            left = value;
            LeftDateValueChanged();
        }
    }

    public DateTime RightDate
    {
        get => right;
        set
        {
            if (right == value)
                return;
            right = value;
            RightDateValueChanged();
        }
    }

    public override string ValueText => LeftDate.ToString("d", CultureInfo.CurrentCulture) + " - " + RightDate.ToString("d", CultureInfo.CurrentCulture);

    /// Text "from;to".
    public override bool Input(string text)
    {
        // Exactly two parts are needed, so "a;b;c" is rejected. Both dates are parsed before
        // either is set, so a bad half leaves both dates unchanged.
        var parts = text.Split(';');
        if (!Enabled || parts.Length != 2
            || !DateTime.TryParse(parts[0], CultureInfo.CurrentCulture, DateTimeStyles.None, out var from)
            || !DateTime.TryParse(parts[1], CultureInfo.CurrentCulture, DateTimeStyles.None, out var to))
            return false;
        // Each setter raises its own event, so a changed pair fires two events.
        LeftDate = from;
        RightDate = to;
        return true;
    }
}
