/*
 * An ImageView that pans and pinch-zooms its drawable through one Matrix applied as ImageMatrix.
 * OnMeasure fits and centres the image on a new size and records the fitted content size in
 * origWidth and origHeight. Touches drag the image, and the nested ScaleListener zooms it between
 * minScale and maxScale. Each change ends in FixTrans, which pulls the translation back so the
 * content cannot drift from the view edges. The matrix, scale, mode and view sizes are static, so
 * all instances share them and each new instance replaces the shared matrix.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace AmazonPriceChecker_mono
{
	public class TouchImageView : ImageView, View.IOnTouchListener
	{
		public const String TAG = "TouchImageView";
		static Matrix matrix;

		// We can be in one of these 3 states
		static int mode = NONE;
		public const int NONE = 0;
		public const int DRAG = 1;
		public const int ZOOM = 2;
		public const int CLICK = 3;
		protected PointF last = new PointF();
		PointF start = new PointF();
		/// <summary>
		/// The zoom is kept in saveScale between these bounds, where 1 is the fitted size from
		/// OnMeasure.
		/// </summary>
		static float minScale = 1f;
		static float maxScale = 3f;
		/// <summary>
		/// Scratch buffer for the nine matrix values that FixTrans reads.
		/// </summary>
		static float[] m;
		static int viewWidth, viewHeight;
		static float saveScale = 1f;
		static float origWidth, origHeight;
		int oldMeasuredWidth, oldMeasuredHeight;
		ScaleGestureDetector mScaleDetector;
		Context context;

		public TouchImageView(Context context) : base(context)
		{
			SharedConstructing(context);
		}
		public TouchImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			SharedConstructing(context);
		}

		private void SharedConstructing(Context context)
		{
			Clickable = true;
			this.context = context;
			// ScaleListener is a nested class that changes the shared static state directly.
			mScaleDetector = new ScaleGestureDetector(context, new ScaleListener());
			matrix = new Matrix();
			m = new float[9];
			ImageMatrix = matrix;
			SetScaleType(ImageView.ScaleType.Matrix);

			SetOnTouchListener(this);
		}

		public void SetMaxZoom(float x)
		{
			maxScale = x;
		}

		/// <summary>
		/// Multiplies the zoom by sc about the view centre, clamped to the limits, after first
		/// setting the content size to the full view size. From a zoom of 2, sc = 2 would give 4,
		/// so the zoom becomes 3 and the applied factor is 1.5.
		/// </summary>
		public void ZoomToFitHeight(float sc)
		{
			origWidth = viewWidth;
			origHeight = viewHeight;

			float scaleX = sc;
			float origScale = saveScale;

			saveScale *= scaleX;

			if (saveScale > maxScale)
			{
				saveScale = maxScale;

				scaleX = maxScale / origScale;
			}
			else if (saveScale < minScale)
			{
				saveScale = minScale;
				scaleX = minScale / origScale;
			}

			matrix.PostScale(scaleX, scaleX, viewWidth/2, viewHeight/2);

			FixTrans();
		}

		public override void SetImageDrawable(Drawable drawable)
		{
			base.SetImageDrawable(drawable);
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			// The scale detector sees every event first. That lets OnScaleBegin set mode to ZOOM,
			// which stops Move from dragging during a pinch.
			mScaleDetector.OnTouchEvent(e);

			var curr = new PointF(e.GetX(), e.GetY());

			switch (e.Action)
			{
				case MotionEventActions.Down:	//--- first finger down only

					Log.Debug(TAG, "MotionEventActions.Down e.X, e.Y =" + curr.X.ToString() + ", " + curr.Y.ToString());

					last.Set(curr);
					start.Set(last);
					mode = DRAG;

					break;

				case MotionEventActions.Move:	//--- first finger moving only

					if (mode == DRAG)
					{
						Log.Debug(TAG, "MotionEventActions.Move e.X, e.Y =" + curr.X.ToString() + ", " + curr.Y.ToString());
						float deltaX = curr.X - last.X;
						float deltaY = curr.Y - last.Y;

						// A drag along an axis where the zoomed content fits inside the view is
						// ignored.
						var fixTransX = GetFixDragTrans(deltaX, viewWidth, origWidth * saveScale);
						var fixTransY = GetFixDragTrans(deltaY, viewHeight, origHeight * saveScale);

						matrix.PostTranslate(fixTransX, fixTransY);

						FixTrans();

						last.Set(curr.X, curr.Y);
					}

					break;

				case MotionEventActions.Up:  //--- first finger up only

					Log.Debug(TAG, "MotionEventActions.Up ");

					mode = NONE;
					var xDiff = (int)System.Math.Abs(curr.X - start.X);
					var yDiff = (int)System.Math.Abs(curr.Y - start.Y);
					// A release within 3 pixels of the press on both axes counts as a tap.
					if (xDiff < 3 && yDiff < 3)
					{
						PerformClick();
					}

					break;

				case MotionEventActions.PointerUp:	//a non-primary pointer is still down	--- second or more finger up 
					// Lifting one finger of a pinch ends the gesture, so the remaining finger does
					// not drag until a new Down.
					mode = NONE;
					break;
			}

			ImageMatrix = matrix;

			Invalidate();
			return true; // indicate event was handled
		}

		public static void FixTrans()
		{
			matrix.GetValues(m);
			float transX = m[Matrix.MtransX];
			float transY = m[Matrix.MtransY];

			var fixTransX = GetFixTrans(transX, viewWidth, origWidth * saveScale);
			var fixTransY = GetFixTrans(transY, viewHeight, origHeight * saveScale);

			if (fixTransX != 0 || fixTransY != 0)
			{
				matrix.PostTranslate(fixTransX, fixTransY);
			}
		}

		/// <summary>
		/// Returns the shift that brings trans back into the allowed range. Content smaller than
		/// the view may sit anywhere from 0 to view minus content, while larger content must cover
		/// the view, from view minus content to 0. With a 1000 view and 1500 content, trans 100
		/// gives -100 and trans -600 gives 100.
		/// </summary>
		static private float GetFixTrans(float trans, float viewSize, float contentSize)
		{
			float minTrans, maxTrans;

			if (contentSize <= viewSize)
			{
				minTrans = 0;
				maxTrans = viewSize - contentSize;
			}
			else
			{
				minTrans = viewSize - contentSize;
				maxTrans = 0;
			}

			if (trans < minTrans)
			{
				return -trans + minTrans;
			}

			if (trans > maxTrans)
			{
				return -trans + maxTrans;
			}

			return 0;
		}

		private float GetFixDragTrans(float delta, float viewSize, float contentSize)
		{
			if (contentSize <= viewSize)
			{
				return 0;
			}

			return delta;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

			// The sizes are recorded before the early return, so the shared view size updates even
			// when nothing else is redone.
			viewWidth = MeasureSpec.GetSize(widthMeasureSpec);
			viewHeight = MeasureSpec.GetSize(heightMeasureSpec);

			if (oldMeasuredWidth == viewWidth && oldMeasuredHeight == viewHeight ||
				viewWidth == 0 || viewHeight == 0)
			{
				return;
			}

			oldMeasuredHeight = viewHeight;
			oldMeasuredWidth = viewWidth;

			// Fitting happens only at zoom 1, so a re-measure does not reset a zoom in progress.
			if (saveScale == 1)
			{
				//Fit to screen.
				float scale;

				Drawable drawable = Drawable;
				if (drawable == null || drawable.IntrinsicWidth == 0 || drawable.IntrinsicHeight == 0)
					return;

				int bmWidth = drawable.IntrinsicWidth;
				int bmHeight = drawable.IntrinsicHeight;

				float scaleX = (float)viewWidth / (float)bmWidth;
				float scaleY = (float)viewHeight / (float)bmHeight;
				// The smaller ratio makes the whole image fit. A 540 by 540 image in a 1080 by
				// 1920 view gets scale 2, becomes 1080 by 1080 and is moved down by (1920 - 1080)
				// / 2 = 420.
				scale = Math.Min(scaleX, scaleY);
				matrix.SetScale(scale, scale);

				// Center the image
				float redundantYSpace = (float)viewHeight - (scale * (float)bmHeight);
				float redundantXSpace = (float)viewWidth - (scale * (float)bmWidth);
				redundantYSpace /= 2f;
				redundantXSpace /= 2f;

				matrix.PostTranslate(redundantXSpace, redundantYSpace);

				origWidth = viewWidth - 2 * redundantXSpace;
				origHeight = viewHeight - 2 * redundantYSpace;
				ImageMatrix = matrix;
			}

			FixTrans();
		}

		public class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
		{
			public override bool OnScaleBegin(ScaleGestureDetector detector)
			{
				mode = ZOOM;
				return true;
			}

			public override bool OnScale(ScaleGestureDetector detector)
			{
				float mScaleFactor = detector.ScaleFactor;
				float origScale = saveScale;
				saveScale *= mScaleFactor;

				if (saveScale > maxScale)
				{
					saveScale = maxScale;
					// Clamping keeps the applied factor in step with saveScale. From 2.5, a factor
					// of 2 would reach 5, so the factor becomes 3 / 2.5 = 1.2.
					mScaleFactor = maxScale / origScale;
				}
				else if (saveScale < minScale)
				{
					saveScale = minScale;
					mScaleFactor = minScale / origScale;
				}

				// While the content is no larger than the view on either axis, the zoom centres on
				// the view. Once it is larger on both axes, it follows the pinch focus point.
				if (origWidth * saveScale <= viewWidth || origHeight * saveScale <= viewHeight)
					matrix.PostScale(mScaleFactor, mScaleFactor, viewWidth / 2, viewHeight / 2);
				else
					matrix.PostScale(mScaleFactor, mScaleFactor, detector.FocusX, detector.FocusY);

				FixTrans();
				return true;
			}
		}
	}
}
