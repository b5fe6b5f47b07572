using System.Collections;
using System.Collections.Generic;
using BrabeTia.InputForm;

namespace BrabeTia;

/// The forms open in one menu entry: its root form and the forms opened above it, newest first.
public class History : IEnumerable<Form>
{
    public Form Root { get; }

    public History(Form root) => Root = root;

    public Form Top
    {
        get
        {
            var form = Root;
            while (form.OpenedForm != null)
                form = form.OpenedForm;
            return form;
        }
    }

    public IEnumerator<Form> GetEnumerator()
    {
        var forms = new List<Form>();
        for (var form = Root; form != null; form = form.OpenedForm)
            forms.Insert(0, form);
        return forms.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
