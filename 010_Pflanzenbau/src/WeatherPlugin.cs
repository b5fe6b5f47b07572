/*
 * Map plugin that animates a sequence of downloaded rain radar images over a Google map. When it
 * is activated, or the map is shown while it is active, RainPlugin fetches the image files and
 * builds one TimeStampRadarImageCouple per file. Each couple pairs a ground overlay with a
 * timestamp label, and a one-second timer then starts. Each tick greys the current frame, advances
 * cyclically to the next and shows that frame only when the map is zoomed out past a minimum
 * extent. Deactivating the plugin, or hiding the map while it is active, stops the timer and
 * removes every overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BrabeTia;
using BrabeTia.Geo;
using BrabeTia.InputForm;
using BrabeTia.Map;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Widget;
using Java.Lang;
using PerpetualEngine;
using PCLStorage;
using Pflanzenbau.Droid;

namespace Pflanzenbau
{
    public class TimeStampRadarImageCouple
    {
        /// <summary>
        /// Null when the image could not be loaded or added; HasRadarView reports this.
        /// </summary>
        public GroundOverlay RadarOverlay { get; private set; }

        public TimeStampView TimeStampView { get; private set; }

        public string FilePath { get; private set; }

        public TimeStampRadarImageCouple(string filePath, string timeStamp, TextView textView, GoogleMap map)
        {
            TimeStampView = new TimeStampView(textView, timeStamp);

            // The overlay uses a fixed position and a fixed width and height in metres, so every
            // radar image covers the same area.
            var latLng = new LatLng(51.0092103004, 9.59609630233);
            var width = 770100;
            var height = 869000;

            // A failure while loading the bitmap or adding the overlay leaves RadarOverlay null
            // instead of stopping the sequence. The label was already set up above.
            try
            {
                var radarImage = BitmapDescriptorFactory.FromPath(filePath);

                var groundOverlay = new GroundOverlayOptions()
                    .Position(latLng, width, height)
                        .InvokeImage(radarImage);

                RadarOverlay = map.AddGroundOverlay(groundOverlay);
                // Overlays start hidden and slightly see-through, and the toggle timer shows them
                // one at a time.
                RadarOverlay.Transparency = 0.2f;
                RadarOverlay.Visible = false;
            }
            catch
            {

            }
        }

        public bool HasRadarView()
        {
            return RadarOverlay != null;
        }

        public void EnableRadarView(bool zoomBigEnough)
        {
            // zoomBigEnough comes from the map extent. When it is false, the frame stays hidden
            // and its label keeps the grey background set by DisableRadarView.
            if (HasRadarView() && zoomBigEnough)
            {
                RadarOverlay.Visible = true;

                TimeStampView.TextView.Visibility = Android.Views.ViewStates.Visible;
                TimeStampView.TextView.SetBackgroundColor(SharedApp.Context.Resources.GetColor(Resource.Color.maincolor));
            }
        }

        public void Hide()
        {
            // Remove takes the overlay off the map for good, unlike DisableRadarView, which only
            // hides it.
            RadarOverlay?.Remove();
            HideTimeStamp();
        }

        public void HideTimeStamp()
        {
            TimeStampView.TextView.Visibility = Android.Views.ViewStates.Invisible;
        }

        public void ShowTimeStamp()
        {
            TimeStampView.TextView.Visibility = Android.Views.ViewStates.Visible;
        }

        public void DisableRadarView()
        {
            if (HasRadarView())
            {
                RadarOverlay.Visible = false;
            }

            // Grey marks a label whose frame is not the current one; EnableRadarView switches it
            // to the main colour.
            TimeStampView.TextView.SetBackgroundColor(Color.DarkGray);
        }

        public static string GetTimeStampFromRadarImageFilePath(string filePath)
        {
            // The four digits before "png" give the time, so a path ending in 1345.png yields
            // "13:45". Without such digits the group is empty and Substring throws.
            var match = Regex.Match(filePath, @"(\d{4}).png", RegexOptions.IgnoreCase);
            var timeString = match.Groups[1].Value;
            var hours = timeString.Substring(0, 2);
            var minutes = timeString.Substring(2);
            var timeStamp = $"{hours}:{minutes}";
            return timeStamp;
        }
    }

    public class TimeStampView
    {
        public static TextView GetTextView(int index, SupportMapFragment mapFragment)
        {
            try
            {
                // Only indices 0 to 5 map to label views. Any other index, or a lookup that
                // throws, gives null.
                switch (index)
                {
                    case 0:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp0);
                    case 1:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp1);
                    case 2:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp2);
                    case 3:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp3);
                    case 4:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp4);
                    case 5:
                        return mapFragment.Activity.FindViewById<TextView>(Resource.Id.timeStamp5);
                }
            }
            catch (System.Exception ex)
            {

            }
            return null;
        }

        public TextView TextView { get; set; }

        public string TimeStamp { get; set; }

        public TimeStampView(TextView textView, string timeStamp)
        {
            TextView = textView;
            // textView must not be null, because its text and colours are set right away.
            TextView.Text = timeStamp;
            TextView.SetBackgroundColor(Color.DarkGray);
            TextView.SetTextColor(Color.Black);
        }
    }

    public class RainPlugin : Plugin
    {
        List<TimeStampRadarImageCouple> timeStampRadarImageCouples;

        SimpleTimer timer = SimpleTimer.Create();

        /// <summary>
        /// Index of the frame currently shown; ToggleRainImages advances it.
        /// </summary>
        int toggleIndex;

        /// <summary>
        /// Set while ShowRainlayer awaits the download, so overlapping calls return at once.
        /// </summary>
        bool inShowRainlayer;

        /// <summary>
        /// ZoomExtend is applied on activation when the map's minimum extent is below
        /// MinimumZoomExtend. Frames show only while the extent exceeds MinimumZoomExtend.
        /// </summary>
        const int ZoomExtend = 100000;
        const int MinimumZoomExtend = 25000;

        BrabeTia.InputForm.ToggleActionItem actionItem;
        public override BrabeTia.InputForm.ToggleActionItem ToggleActionItem
        {
            get
            {
                if (actionItem == null)
                    actionItem = new BrabeTia.InputForm.ToggleActionItem(AppIcon.icon_regen, AppIcon.icon_regen);
                return actionItem;
            }
        }
        public RainPlugin()
            : base(null)
        {
            Icon = AppIcon.icon_regen;
            downloader = new RainImagesDownloader();
        }

        RainImagesDownloader downloader;

        protected override void ActivateChanged()
        {
            base.ActivateChanged();
            if (Activate)
            {
                ShowRainlayer();
                SharedApp.Analytics.TrackEvent("map", "weather");

                // A map zoomed in closer than 25000 is set to 100000, so the radar frames can
                // become visible.
                if (map.GetMinimumMapExtend() < MinimumZoomExtend)
                {
                    map.SetZoom(ZoomExtend);
                }
            }
            else
            {
                HideRainlayer();
            }
        }

        public override void MapShown()
        {
            base.MapShown();
            if (Activate)
            {
                ShowRainlayer();
            }
        }

        public override void MapHided()
        {
            base.MapHided();
            if (Activate)
            {
                HideRainlayer();
            }
        }

        public async void ShowRainlayer()
        {
            if (inShowRainlayer)
            {
                return;
            }
            inShowRainlayer = true;
            try
            {
                var layerFiles = await downloader.GetRainLayerFiles();
                // If nothing was downloaded, or the plugin was turned off during the download, the
                // method ends without building overlays.
                if (layerFiles == null || !layerFiles.Any() || !Activate)
                {
                    inShowRainlayer = false;
                    return;
                }
                timeStampRadarImageCouples = new List<TimeStampRadarImageCouple>();

                // Starts at frame 0, which ShowPlatformSpecificRain makes the only visible
                // overlay.
                toggleIndex = 0;
                ShowPlatformSpecificRain(layerFiles);
                // The timer calls ToggleRainImages every second until HideRainlayer clears it.
                timer.Repeat(TimeSpan.FromSeconds(1), ToggleRainImages);
            }
            catch (System.Exception ex)
            {

            }
            // Reached after both a completed and a failed attempt, so the next call can proceed.
            inShowRainlayer = false;
        }
        private void ShowPlatformSpecificRain(IList<IFile> layerFiles)
        {
            // If the layout lacks the first timestamp view, no couples are built and the list
            // stays empty, so toggling does nothing.
            if (TimeStampView.GetTextView(0, mapFragment) == null)
            {
                return;
            }

            for (int i = 0; i < layerFiles.Count; i++)
            {
                var couple = CreateTimeStampRadarImageCouple (i, layerFiles.ElementAt(i).Path);

                // A couple whose overlay failed to load has no overlay to show or hide.
                if (couple.HasRadarView())
                {
                    couple.RadarOverlay.Visible = i == toggleIndex;
                }
                // Every label is visible; its background colour, not its visibility, marks the
                // current frame.
                couple.ShowTimeStamp();
                timeStampRadarImageCouples.Add(couple);
            }
        }

        private TimeStampRadarImageCouple CreateTimeStampRadarImageCouple(int index, string filePath)
        {
            var timeStamp = TimeStampRadarImageCouple.GetTimeStampFromRadarImageFilePath(filePath);
            var textView = TimeStampView.GetTextView(index, mapFragment);
            return new TimeStampRadarImageCouple(filePath, timeStamp, textView, googleMap);
        }

        public void HideRainlayer()
        {
            // Stopping the timer first keeps ToggleRainImages from running while the list is
            // emptied.
            timer.Clear();
            if (timeStampRadarImageCouples != null)
            {
                foreach (var couple in timeStampRadarImageCouples)
                {
                    couple.Hide();
                }
                timeStampRadarImageCouples.Clear();
            }
        }

        private void ToggleRainImages()
        {
            // Skips the tick when the list is empty, for example when no label views were found.
            if (timeStampRadarImageCouples.Any())
            {
                timeStampRadarImageCouples[toggleIndex].DisableRadarView();

                // Wraps around: with 6 frames, index 5 advances to 0.
                toggleIndex = (toggleIndex + 1) % timeStampRadarImageCouples.Count;

                // The new frame shows only while the map extent exceeds MinimumZoomExtend.
                timeStampRadarImageCouples[toggleIndex].EnableRadarView(map.GetMinimumMapExtend() > MinimumZoomExtend);
            }
        }
    }
}
