/*
 * Shared half of ElledorForm, plus the logo row it places at the top of each such form. The
 * constructor sets the icon name and RGB colour, runs the platform hook and then adds a LogoItem
 * as item 0, which Clear keeps.
 */
using System;
using BrabeTia;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using PCLStorage;
using Android.Graphics;
using BrabeTia.InputForm;
using Pflanzenbau.Droid;

namespace Pflanzenbau
{
    public partial class ElledorForm
    {

        string NavigationBarIcon { get; set; }
        byte[] ActionBarColor { get; set; }

        partial void PlatformSpecificConstructor();

        public ElledorForm (string name)
            :base(name)
        {
            NavigationBarIcon = "horschlogo1.png";
            ActionBarColor = new byte[]{195, 23, 39};
            // This call must follow the ActionBarColor assignment, because the platform hook
            // builds its drawables from that colour. A partial method with no implementation makes
            // this call do nothing.
            PlatformSpecificConstructor();

            base.Add(new LogoItem(NavigationBarIcon, ActionBarColor));
        }

		public void Clear()
		{
            // Index 0 holds the logo added in the constructor, so only later items are removed.
            // With 4 items, RemoveRange(1, 3) leaves just the logo.
            if(Items.Count > 1)
                RemoveRange(1, Items.Count - 1);
		}
			
    }
	
	public class LogoItem : FormItem
    {
        [NonSerialized]
        string logo;
        [NonSerialized]
        byte[] color;

        /// <summary>
        /// Registers the type name once per type, so that ViewType can report its position in the
        /// shared ViewTypes list.
        /// </summary>
        static LogoItem()
        {
            ViewTypes.Add(typeof(LogoItem).ToString());
        }

        public LogoItem(string logo, byte[] color)
            : base("logo")
        {
            this.logo = logo;
            this.color = color;
        }

        public override FormItem.ViewConnector CreateViewConnector(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container)
        {
            // color holds the red, green and blue bytes at indices 0 to 2, as passed in by
            // ElledorForm.
            var navColor = Color.Rgb(color[0], color[1], color[2]);
            inflater.Inflate(Resource.Layout.LogoItem, container, false);
            var view = inflater.Inflate(Resource.Layout.LogoItem, container, false) as LinearLayout;
            view.Background = new ColorDrawable(navColor);

            return new ViewConnector (view);
        }

        public override bool ConnectorsAreReusable 
        {
            get { return false; }
        }

        public override int ViewType 
        {
            get { return ViewTypes.IndexOf(typeof(LogoItem).ToString ()); }
        }

        public class ViewConnector : FormItem.ViewConnector
        {
            LinearLayout layout;
            public ViewConnector (LinearLayout view)
            {
                layout=view;
            }
            protected override void Attach (FormItem target)
            {
                
            }

            protected override void Detach()
            {
                
            }

            public override View View 
            {
                get { return layout; }
            }
        }

    }
   
}
