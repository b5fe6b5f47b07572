using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;

namespace BrabeTia;

/// What the user sees: the main menu of root forms, the open one with the forms opened above it, and alerts.
public class Screen
{
    readonly HashSet<Form> entered = new HashSet<Form>();
    Form root;

    /// The main menu entries: root forms and headline items.
    public List<FormItem> Menu { get; } = new List<FormItem>();

    public IEnumerable<Form> RootForms => Menu.OfType<Form>();

    /// The forms of the open menu entry; null before one is open.
    public History History => root == null ? null : new History(root);

    /// The form on top, the one the user sees.
    public Form Form => History?.Top;

    public ScreenOnManager ScreenOnManager { get; } = new ScreenOnManager();

    /// Every alert shown, in order.
    public List<AlertResult> Alerts { get; } = new List<AlertResult>();

    /// Answers an alert as it is shown; returning null leaves it open for a later Answer.
    public Func<AlertResult, bool?> AlertAnswerer { get; set; }

    public Form GetRootForm(string name) => RootForms.FirstOrDefault(f => f.Name == name);

    /// Puts form in the menu in place of old, or of the root form with the same name; else adds it.
    public void Replace(Form old, Form form)
    {
        int index = Menu.IndexOf(old ?? GetRootForm(form.Name));
        if (index < 0)
        {
            Menu.Add(form);
            return;
        }
        var replaced = (Form)Menu[index];
        Menu[index] = form;
        bool wasOpen = replaced == root;
        if (wasOpen)
        {
            replaced.OpenedForm?.Close();
            replaced.RaiseHide();
            root = null;
        }
        if (entered.Remove(replaced))
            replaced.RaiseExit();
        if (wasOpen)
            SwitchTo(form, false);
    }

    /// Inserts a menu entry at index (headline items count).
    public void Insert(int index, FormItem item) => Menu.Insert(Math.Min(index, Menu.Count), item);

    /// Opens the root form at index among the root forms.
    public void SwitchTo(int index, bool animate) => SwitchTo(RootForms.ElementAt(index), animate);

    public void SwitchTo(string name, bool animate) => SwitchTo(GetRootForm(name), animate);

    /// Opens the named root form and closes the forms opened above it.
    public void SwitchToRoot(string name)
    {
        SwitchTo(name, false);
        root?.OpenedForm?.Close();
    }

    void SwitchTo(Form form, bool animate)
    {
        if (form == null || form == root)
            return;
        Form?.RaiseHide();
        root = form;
        if (entered.Add(form))
            form.RaiseEnter();
        Form.RaiseShow();
    }

    public AlertResult ShowAlertMessage(string title, string message, string yes = null, string no = null)
    {
        var alert = new AlertResult(title, message, yes, no);
        Alerts.Add(alert);
        Console.WriteLine("[Alert] " + alert);
        var answer = AlertAnswerer?.Invoke(alert);
        if (answer != null)
            alert.Answer(answer.Value);
        return alert;
    }

    /// The user answers the oldest open alert; false when none is open.
    public bool AnswerAlert(bool yes)
    {
        var alert = Alerts.FirstOrDefault(a => !a.IsAnswered);
        alert?.Answer(yes);
        return alert != null;
    }
}
