/*
 * Supplies a Count dependency property and an opacity animation for segment-style loading
 * indicators. Changing Count updates the cached _count and re-runs Init with the canvas size.
 * UpdateAnimation gives every Shape on the canvas a repeating key-frame opacity animation. Each
 * child's values are shifted by its index, so the brightest segment steps from one child to the
 * next.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PASESA
{
    public abstract class LoadingSegments : LoadingRingBase
    {
        /// <summary>
        /// Cached copy of Count, starting at the property default of 16. Subclasses read it for
        /// layout, and the animation code reads it too.
        /// </summary>
        protected int _count = (int)_countProperty.DefaultMetadata.DefaultValue;

        private static readonly DependencyProperty _countProperty =
            DependencyProperty.Register("Count", typeof(int), typeof(LoadingSegments),
                new UIPropertyMetadata(16,
                    (o, e) =>
                    {
                        var segments = o as LoadingSegments;
                        if (segments != null)
                        {
                            segments.OnCountChanged((int)e.OldValue, (int)e.NewValue);
                        }
                    })
            );

        protected void OnCountChanged(int oldValue, int newValue)
        {
            if (oldValue == newValue)
                return;

            _count = newValue;
            Init(_canvas.Width, _canvas.Height);
        }

        public int Count
        {
            get { return (int)GetValue(_countProperty); }
            set { SetValue(_countProperty, value); }
        }

        protected override void UpdateAnimation()
        {
            int z = _canvas.Children.Count;

            // The old storyboard is stopped before it is replaced, so its animations no longer
            // drive the opacities.
            if (_loading && _animStoryboard != null)
            {
                _animStoryboard.Stop();
            }

            double[] opValues = new double[_count];
            // Opacities fall linearly from 1. With 16 segments the step is 1/15.5 ≈ 0.065, so the
            // last value is about 0.03 and never reaches 0.
            double opAdd = 1.0 / (opValues.Length - 0.5);
            for (int i = 0; i < opValues.Length; i++)
            {
                opValues[i] = 1.0 - Math.Pow(opAdd * i, 1);
            }

            int childIndex = 0;
            _animStoryboard = new Storyboard();
            foreach (var item in _canvas.Children)
            {
                if (item is Shape)
                {
                    Shape shape = (Shape)item;
                    shape.Opacity = opValues[childIndex % opValues.Length];

                    DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
                    animation.Duration = new Duration(TimeSpan.FromSeconds(_duration));

                    for (int i = 0; i < opValues.Length; i++)
                    {
                        // At frame i, child c takes opValues[(i + n - c) % n]. Each frame lasts
                        // duration/n, and the full-opacity value moves on by one child per frame:
                        // child 0 is brightest at frame 0, child 1 at frame 1.
                        animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(opValues[(i + (_count - childIndex)) % opValues.Length], KeyTime.FromPercent(i / (double)opValues.Length)));
                    }

                    Storyboard.SetTarget(animation, shape);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(Shape.OpacityProperty));
                    _animStoryboard.Children.Add(animation);
                    childIndex++;
                }
            }

            _animStoryboard.AutoReverse = false;
            _animStoryboard.RepeatBehavior = RepeatBehavior.Forever;

            if (_loading)
            {
                _animStoryboard.Begin();
            }
        }
    }
}
