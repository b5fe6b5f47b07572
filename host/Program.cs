// The example host's console: draws the current form as numbered lines and reads commands (README, "Start").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BrabeTia;
using BrabeTia.InputForm;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Filled by Draw: N in "tap N" and "enter N" means rows as last printed, gN means groups.
		/// </summary>
		static List<FormItem> rows = new List<FormItem>();
		static List<FormItem> groups = new List<FormItem>();
		/// <summary>
		/// Analytics events already printed; each draw prints only newer ones.
		/// </summary>
		static int loggedEvents;
		static Android.Content.Intent lastIntent;

		public static int Main(string[] args)
		{
			string root = FindRoot();
			bool cas = args.Contains("--cas");
			// Unless --storage is given, each variant gets its own folder under the repository
			// root.
			string storage = Arg(args, "--storage") ?? Path.Combine(root, ".hoststorage", cas ? "cas" : "fenrinia");
			string assets = Arg(args, "--assets") ?? Path.Combine(root, "008_PflanzenbauDroidFenriNia", "Assets");
			Platform.Start(cas, storage, assets, Arg(args, "--server"));
			Draw();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// At most three parts, so the value of "enter N VALUE" may contain spaces.
				var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
					continue;
				Console.WriteLine("> " + line.Trim());
				if (parts[0] == "quit")
					break;
				// A failing command prints its message and the loop goes on; a bad index or number
				// does not end the host.
				try
				{
					Run(parts);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
				// A short pause before redrawing gives work that continues asynchronously a moment
				// to show.
				Thread.Sleep(300);
				Draw();
			}
			return 0;
		}

		static void Run(string[] p)
		{
			var screen = SharedApp.Screen;
			switch (p[0])
			{
				case "tap": (p[1].StartsWith("g") ? groups[int.Parse(p[1].Substring(1))] : rows[int.Parse(p[1])]).Tap(); break;
				// With no value given, an empty text is entered.
				case "enter": if (!rows[int.Parse(p[1])].Input(p.Length > 2 ? p[2] : "")) Console.WriteLine("! not taken"); break;
				case "back": screen.Form?.Close(); break;
				// A number picks a root form by position; anything else is taken as its name,
				// spaces included.
				case "menu": screen.SwitchTo(int.TryParse(p[1], out var i) ? screen.RootForms.ElementAt(i).Name : string.Join(" ", p.Skip(1)), false); break;
				case "pos": LocationManager.SetPosition(Num(p[1]), Num(p[2])); break;
				case "yes": screen.AnswerAlert(true); break;
				case "no": screen.AnswerAlert(false); break;
				case "usb": Pflanzenbau.UsbCableStateHandler.PlatformPlugged = p[1] == "on"; Platform.UsbCable.CheckBatteryState(); break;
				case "notification": Notification.Open(Notification.Shown[int.Parse(p[1])]); break;
				case "maptap": ((MapForm)screen.Form).Map.TapAt(new BrabeTia.Geo.Coordinate(Num(p[1]), Num(p[2]))); break;
				case "wait": Thread.Sleep(TimeSpan.FromSeconds(Num(p[1]))); break;
				default: Console.WriteLine("! commands: tap N|gN | enter N VALUE | back | menu N|NAME | pos LAT LON | yes | no | usb on|off | notification N | maptap LAT LON | wait SECONDS | quit"); break;
			}
		}

		static void Draw()
		{
			var screen = SharedApp.Screen;
			rows.Clear();
			groups.Clear();
			var events = Firebase.Analytics.FirebaseAnalytics.GetInstance(null).LoggedEvents;
			lock (events)
				for (; loggedEvents < events.Count; loggedEvents++)
					Console.WriteLine("[Analytics] " + events[loggedEvents].Name);
			// Prints only when a new intent appears; the assignment inside the condition remembers
			// it, and a null intent is remembered without printing.
			if (SharedApp.Context.LastIntent != lastIntent && (lastIntent = SharedApp.Context.LastIntent) != null)
				Console.WriteLine("[Opened] " + (lastIntent.Data?.ToString() ?? (SharedApp.Context.LastActivity as Pflanzenbau.Droid.MeteogramActivity)?.MeteogramUrl));
			Console.WriteLine("== " + string.Join(" | ", screen.RootForms.Select((f, i) => i + ":" + f.Name)));
			var form = screen.Form;
			if (form == null)
				return;
			Console.WriteLine("# " + form.Name + (form.BackButtonText != null ? "   (back: " + form.BackButtonText + ")" : ""));
			// Visible actions come first, in brackets, and are numbered in the same row list as
			// the items.
			foreach (var action in form.FormActionItems.Where(a => a.Visible))
				Row(action, "  [", "]");
			foreach (var item in form)
				Item(item, "  ");
			if (form is MapForm map)
				foreach (var line in map.Map.Describe())
					Console.WriteLine("  map: " + line);
			if (form is MapForm && SharedApp.Context is Android.App.Activity activity)
			{
				foreach (var overlay in BrabeTia.Map.Map.PlatformGoogleMap.GroundOverlays.Where(o => o.Visible))
					Console.WriteLine("  map: overlay " + Path.GetFileName(overlay.Options.Image.Path));
				var active = activity.Resources.GetColor(Pflanzenbau.Droid.Resource.Color.maincolor);
				foreach (var label in activity.Views.Values.OfType<Android.Widget.TextView>().Where(v => v.Visibility == Android.Views.ViewStates.Visible))
					Console.WriteLine("  map: label " + label.Text + ((label.Background as Android.Graphics.Drawables.ColorDrawable)?.Color.Equals(active) == true ? " (active)" : ""));
			}
			if (SharedApp.CurrentActivity?.Window.Flags.HasFlag(Android.Views.WindowManagerFlags.KeepScreenOn) == true)
				Console.WriteLine("  screen kept on");
			for (int i = 0; i < Notification.Shown.Count; i++)
				Console.WriteLine($"  notification {i}: {Notification.Shown[i].Text}");
		}

		static void Item(FormItem item, string indent)
		{
			// Hidden items are skipped, and so are the children of hidden groups.
			if (!item.Visible)
				return;
			if (item is GroupItem group)
			{
				groups.Add(group);
				Console.WriteLine($"g{groups.Count - 1,2}{indent}-- " + (group.Header ?? group.Name));
				foreach (var child in group)
					Item(child, indent + "  ");
				return;
			}
			Row(item, indent, "");
		}

		static void Row(FormItem item, string indent, string end)
		{
			rows.Add(item);
			var text = item.Name + end;
			// Only check-style selections show a box.
			if (item is SelectableItem s && s.Style is SelectableItem.SelectionStyle.CheckMark or SelectableItem.SelectionStyle.Switch or SelectableItem.SelectionStyle.CheckBox) text += s.Selected ? " [x]" : " [ ]";
			if (!string.IsNullOrEmpty(item.ValueText)) text += " = " + item.ValueText;
			// A summary with several lines is printed on one line, joined by "; ".
			if (!string.IsNullOrEmpty(item.Summary)) text += "  (" + item.Summary.Replace("\n", "; ") + ")";
			Console.WriteLine($"{rows.Count - 1,3}{indent}{text}");
		}

		/// <summary>
		/// Invariant culture, so positions are typed with a dot, e.g. "pos 48.1 11.5".
		/// </summary>
		static double Num(string s) => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

		static string Arg(string[] args, string name)
		{
			int i = Array.IndexOf(args, name);
			// A flag given as the last argument, with no value after it, counts as absent.
			return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
		}

		static string FindRoot()
		{
			var dir = AppContext.BaseDirectory;
			// Walks up from the binary folder to the first folder holding Directory.Build.props;
			// if there is none, the working directory is used.
			while (dir != null && !File.Exists(Path.Combine(dir, "Directory.Build.props")))
				dir = Path.GetDirectoryName(dir);
			return dir ?? Directory.GetCurrentDirectory();
		}
	}
}
