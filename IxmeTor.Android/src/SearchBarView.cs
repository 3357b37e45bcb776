/*
 * Search field that restyles itself by state. Empty and unfocused, it wraps its content with no
 * icon. Focused but empty, it fills its parent with a search icon on the left. With text, it fills
 * its parent with a clear icon on the right. Text and focus changes pick the state, and while the
 * clear icon is shown a tap at the right end clears the text. The view is its own touch listener,
 * set from every constructor.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

#pragma warning disable 126

namespace IxmeTor.Android
{
    public class SearchBarView : EditText, View.IOnTouchListener
    {
        private enum SearchBarState
        {
            empty,
            focus,
            notEmpty
        }
        /// <summary>
        /// Starts at the enum's default, empty, so a first change to empty does no restyling.
        /// </summary>
        SearchBarState currentSearchBarState;

        protected SearchBarView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            setupEventListeners();
        }

       /// <summary>
       /// Each constructor in the chain calls setupEventListeners, so the one-argument form sets
       /// the listener three times. Each call replaces the same listener.
       /// </summary>
       public SearchBarView(Context context) : this(context, (IAttributeSet)null)
        {
            setupEventListeners();
        }

        public SearchBarView(Context context, IAttributeSet attrs): this(context, attrs, 0)
        {
            setupEventListeners();
        }

        public SearchBarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            setupEventListeners();
        }

        void setupEventListeners()
        {
            this.SetOnTouchListener(this);
        }

        void changeSearchBarState(SearchBarState state)
        {
            // Restyling happens only on an actual change of state.
            if (currentSearchBarState != state)
            {
                currentSearchBarState = state;

                switch (state)
                {
                    case SearchBarState.notEmpty:
                        setStyleForNotEmpty();
                        break;
                    case SearchBarState.focus:
                        setStyleForFocus();
                        break;
                    case SearchBarState.empty:
                        setStyleForEmpty();
                        break;
                    default:
                        break;
                }
            }
        }

        void setStyleForEmpty()
        {
            // The width is changed in place on the existing layout params. A view that has none
            // yet gets only the icon change.
            var layoutParameters = LayoutParameters;
            if (layoutParameters != null)
            {
                layoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
            }
            // Zeros remove all four compound drawables.
            SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
        }

        void setStyleForFocus()
        {
            var layoutParameters = LayoutParameters;
            if (layoutParameters != null)
            {
                layoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            }
            SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_search, 0, 0, 0);
        }

        void setStyleForNotEmpty()
        {
            var layoutParameters = LayoutParameters;
            if (layoutParameters != null)
            {
                layoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            }
            SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.ic_clear_search, 0);
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence charSequence, int start, int lengthBefore, int lengthAfter)
        {
            // Any text selects notEmpty; with no text, focus decides between focus and empty.
            if (charSequence.Length() > 0)
            {
                changeSearchBarState(SearchBarState.notEmpty);
            }
            else
            {
                if (IsFocused)
                {
                    changeSearchBarState(SearchBarState.focus);
                }
                else
                {
                    changeSearchBarState(SearchBarState.empty);
                }
            }
        }

        /// <summary>
        /// An empty bar takes the focus style when it gains the focus and the empty style when it
        /// loses it; text keeps the not-empty style.
        /// </summary>
        protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, global::Android.Graphics.Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
            if (Text.Length == 0)
            {
                changeSearchBarState(gainFocus ? SearchBarState.focus : SearchBarState.empty);
            }
        }

        #region View.IOnTouchListener implementation

        public bool OnTouch(View v, MotionEvent motionEvent)
        {
            // GetCompoundDrawables returns left, top, right and bottom, so index 2 is the
            // right-hand drawable.
            int DRAWABLE_RIGHT = 2;

            if (motionEvent.Action == MotionEventActions.Up)
            {
                // Only the notEmpty style sets a right drawable, so the clear zone works only
                // while there is text.
                if (GetCompoundDrawables()[DRAWABLE_RIGHT] != null)
                {
                    var clearButtonWidth = GetCompoundDrawables()[DRAWABLE_RIGHT].Bounds.Width();
                    // The hit zone is the icon width plus 20 pixels to the left of the right edge.
                    // With a 48 px icon and Width 500 it begins at x 432.
                    var buttonAreaXBegin = this.Width; // right edge of the text view, in the touch's own coordinates
                    // The hit zone is the icon width plus 20 pixels left of that edge; with a 48 px
                    // icon and Width 500 it begins at x 432.
                    if (motionEvent.GetX() >= (buttonAreaXBegin - (clearButtonWidth + 20)))
                    {
                        // Clearing the text fires OnTextChanged, which moves the bar to the focus
                        // or empty state. Returning true consumes the touch.
                        this.Text = "";
                        return true;
                    }
                }
            }

            // Other touches return false, so the EditText still handles them normally.
            return false;
        }

        #endregion
    }
}
