/*
 * Adapts C# delegates to the Java task listener interfaces, so lambdas can be registered with
 * AddOnSuccessListener and AddOnFailureListener. Each class derives from Java.Lang.Object, as
 * Java-callable interfaces require. Each forwards its callback argument to the stored delegate and
 * does nothing when that delegate is null.
 */
using System;
using Android.Runtime;
using Android.Util;
using Android.Gms.Vision.Texts;
using Android.Gms.Vision;
using Java.Lang;
using Android.Gms.Tasks;
using Firebase.ML.Vision.Text;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class OnSuccesListener : Java.Lang.Object, IOnSuccessListener
    {
        readonly Action<Java.Lang.Object> onSuccesAction;

        public OnSuccesListener(Action<Java.Lang.Object> onSuccesAction)
        {
            this.onSuccesAction = onSuccesAction;
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            onSuccesAction?.Invoke(result);
        }
    }
    public class OnFailureListener : Java.Lang.Object, IOnFailureListener
    {
        readonly Action<Java.Lang.Exception> onFailureAction;

        public OnFailureListener(Action<Java.Lang.Exception> onFailureAction)
        {
            this.onFailureAction = onFailureAction;
        }

        public void OnFailure(Java.Lang.Exception e)
        {
            onFailureAction?.Invoke(e);
        }
    }

}
