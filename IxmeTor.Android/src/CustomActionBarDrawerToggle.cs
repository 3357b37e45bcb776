/*
 * Drawer toggle that passes open, close and slide events to the base ActionBarDrawerToggle only
 * for drawer views whose Tag is the integer 0. Other drawers in the same layout leave the toggle's
 * indicator and state untouched. The host activity and the two string resources are also kept in
 * fields.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace IxmeTor.Android
{
    public class CustomActionBarDrawerToggle : ActionBarDrawerToggle
    {
        AppCompatActivity mHostActivity;
        int mOpenedResource;
        int mClosedResource;

        public CustomActionBarDrawerToggle(AppCompatActivity host, DrawerLayout drawerLayout, int openedResource, int closedResource) : base(host, drawerLayout, openedResource, closedResource)
        {
            mHostActivity = host;
            mOpenedResource = openedResource;
            mClosedResource = closedResource;
        }  

        public override void OnDrawerOpened(View drawerView)
        {
            // The Tag is unboxed as an int, so each drawer view passed here needs an integer Tag.
            // A drawer tagged 1, for example, opens, closes and slides without the base toggle
            // being told.
            if ((int)drawerView.Tag == 0)
            {
                base.OnDrawerOpened(drawerView);
            }
        }

        public override void OnDrawerClosed(View drawerView)
        {
            if ((int)drawerView.Tag == 0)
            {  
                base.OnDrawerClosed(drawerView);
            }
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            if ((int)drawerView.Tag == 0)
            {
                base.OnDrawerSlide(drawerView, slideOffset);
            }
        }
    }
}
