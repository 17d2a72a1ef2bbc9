/*
 * Turns a finished pan gesture into one of four swipe directions and runs the bound Command with
 * that direction. Running updates store the offset, and on completion the axis with the larger
 * magnitude decides the direction.
 */
using System;
using Xamarin.Forms;

namespace DemoProject
{
    public class SwipeGestureRecognizer : PanGestureRecognizer
    {
        //Properties 
        public static readonly BindableProperty CommandProperty =
       BindableProperty.Create("Command", typeof(Command<SwipeTypes>), typeof(SwipeGestureRecognizer), default(Command));

        /// <summary>
        /// Command for Swipe actions
        /// </summary>
        public Command<SwipeTypes> Command
        {
            get
            {
                return (Command<SwipeTypes>)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        //Globals 
        private double translatedX;
        private double translatedY;

        
        public SwipeGestureRecognizer()
        {
            //attach to base PanGesture handler
            PanUpdated += OnPanUpdated;
        }


        /// <summary>
        /// Handles Pan Gestures for Swipes
        /// </summary>
        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // TotalX and TotalY are totals since the pan began, so the last Running event holds
            // the whole movement.
            switch(e.StatusType)
            {
                case GestureStatus.Running:
                    translatedX = e.TotalX;
                    translatedY = e.TotalY;
                    break;

                case GestureStatus.Completed:
                    // E.g. TotalX -80 and TotalY 30 give Left. Equal magnitudes or no movement
                    // match no branch, so nothing runs. A null Command is skipped.
                    if (translatedX < 0 && Math.Abs(translatedX) > Math.Abs(translatedY))
                    {
                        Command?.Execute(SwipeTypes.Left);
                    } else if(translatedX > 0 && translatedX > Math.Abs(translatedY))
                        {
                        Command?.Execute(SwipeTypes.Right);
                    } 
                    else if(translatedY < 0 && Math.Abs(translatedY) > Math.Abs(translatedX))
                    {
                        Command?.Execute(SwipeTypes.Top);
                    } else if (translatedY > 0 && translatedY > Math.Abs(translatedX))
                    {
                        Command?.Execute(SwipeTypes.Bottom);
                    }
                    break;


            }
        }
    }
}
