/*
 * Defines hooks for animating a message: setting up its format, animating it and its buttons,
 * including the pressed state, and reporting whether it is dismissed.
 */
using UnityEngine;

namespace Swrve
{
    namespace Messaging
    {

        public interface ISwrveMessageAnimator  
        {
            void InitMessage(SwrveMessageFormat format); 
            void AnimateMessage(SwrveMessageFormat format); 
            void AnimateButton(SwrveButton button);
            void AnimateButtonPressed(SwrveButton button); 
            bool IsMessageDismissed(SwrveMessageFormat format);
        }
    }
}
