using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels
{
    /// <summary>
    /// Takes the absolute and scaled size for an output item and does the calculations
    /// to make updating them easier.
    /// </summary>
    public class PrintOutputSizeViewModel : ViewModelBase
    {
        private readonly double _originalHeight;
        private readonly double _originalWidth;
        private double _absoluteHeight;
        private double _absoluteWidth;
        private bool _maintainAspectRatio;
        private int _scaleHeight;
        private int _pageHeight;
        private int _scaleWidth;
        private int _pageWidth;

        /// <summary>
        /// Scales are percentages of the original size. Aspect ratio starts locked only when both
        /// scales are equal.
        /// </summary>
        public PrintOutputSizeViewModel(double width, double height, int scaleWidth, int scaleHeight)
        {
            _originalHeight = height;
            _originalWidth = width;
            // The scale setters compute the page and absolute sizes, so the original size must be
            // stored before they run.
            ScaleHeight = scaleHeight;
            ScaleWidth = scaleWidth;

            if (scaleWidth == scaleHeight)
            {
                _maintainAspectRatio = true;
            }
        }

        /// <summary>
        /// Gets or sets the height of the shape bounding box (in inches).
        /// This is the absolute size on the
        /// page, i.e., the shape will scale so that it has the Height set here.
        /// </summary>
        public double AbsoluteHeight
        {
            get
            {
                return _absoluteHeight;
            }

            // Setting the absolute height turns it into a percentage of the original. For example,
            // 5 inches on a 2 inch original gives scale 250 and page height 3.
            set
            {
                if (_absoluteHeight != value)
                {
                    UpdateAbsoluteHeight(value);

                    // what percent the actual is of the original
                    UpdateScaleHeight((int)System.Math.Round((_absoluteHeight * 100) / _originalHeight));

                    // how many whole inches is the shape (rounded up)
                    UpdatePageHeight((int)System.Math.Ceiling(ScaleHeight / 100.0));

                    if (MaintainAspectRatio)
                    {
                        // The scale setter with aspect ratio locked calls back into ScaleHeight,
                        // but that call stops because the scale has not changed.
                        ScaleWidth = ScaleHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the shape bounding box (in inches).
        /// This is the absolute size on the
        /// page, i.e., the shape will scale so that it has the Width set here.
        /// </summary>
        public double AbsoluteWidth
        {
            get
            {
                return _absoluteWidth;
            }

            set
            {
                if (_absoluteWidth != value)
                {
                    UpdateAbsoluteWidth(value);

                    // what percent the actual is of the original
                    UpdateScaleWidth((int)System.Math.Round((_absoluteWidth * 100) / _originalWidth));

                    // how many whole inches is the shape (rounded)
                    UpdatePageWidth((int)System.Math.Ceiling(ScaleWidth / 100.0));

                    if (MaintainAspectRatio)
                    {
                        ScaleHeight = ScaleWidth;
                    }
                }
            }
        }

        public bool MaintainAspectRatio
        {
            get
            {
                return _maintainAspectRatio;
            }

            set
            {
                if (_maintainAspectRatio != value)
                {
                    var old = _maintainAspectRatio;
                    _maintainAspectRatio = value;
                    RaisePropertyChanged("MaintainAspectRatio", old, value, true);

                    // Turning the lock on matches the height scale to the width scale; the width
                    // is the one kept.
                    if (_maintainAspectRatio)
                    {
                        ScaleHeight = ScaleWidth;
                    }
                }
            }
        }
    
        /// <summary>
        /// Gets or sets the scale for the height. This will set the scale
        /// for the width if the MaintainAspectRatio is true. Otherwise, it only sets the height.
        /// </summary>
        public int ScaleHeight
        {
            get
            {
                return _scaleHeight;
            }

            // Setting the scale updates the page and absolute heights through the Update methods,
            // which skip the setters' logic so the values do not feed back into each other. For
            // example, a scale of 150 on a 4 inch original gives page height 2 and 6 inches.
            set
            {
                if (_scaleHeight != value)
                {
                    // update the scale
                    UpdateScaleHeight(value);

                    // calculate the new page height
                    UpdatePageHeight((int)System.Math.Ceiling(value / 100.0));

                    // and the new absolute height
                    UpdateAbsoluteHeight(_originalHeight * (_scaleHeight / 100.0));

                    // then, if we're maintaining the aspect ratio, update the width
                    if (MaintainAspectRatio)
                    {
                        ScaleWidth = _scaleHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the page height of the shape to scale with.
        /// </summary>
        public int PageHeight
        {
            get
            {
                return _pageHeight;
            }

            // A page count sets the scale to a whole multiple of 100, so page height 3 gives scale
            // 300 and three times the original height.
            set
            {
                if (_pageHeight != value)
                {
                    // update the page height
                    UpdatePageHeight(value);

                    // set the new scale
                    UpdateScaleHeight(value * 100);

                    // and the new absolute height
                    UpdateAbsoluteHeight(_originalHeight * value);

                    // if we're maintaining the aspect ratio, update the width
                    if (MaintainAspectRatio)
                    {
                        // The lock is carried through PageWidth here, whereas the scale setters
                        // carry it through ScaleWidth.
                        PageWidth = _pageHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale by which the original image will be scaled for
        /// the width. With this is set and MaintainAspectRatio is true, the
        /// scale for the height will be updated. Otherwise, it will only
        /// update the width and leave the height alone.
        /// </summary>
        public int ScaleWidth
        {
            get
            {
                return _scaleWidth;
            }

            set
            {
                if (_scaleWidth != value)
                {
                    // update the scale
                    UpdateScaleWidth(value);

                    // calculate the new page width
                    UpdatePageWidth((int)System.Math.Ceiling(value / 100.0));

                    // and the new absolute width
                    UpdateAbsoluteWidth(_originalWidth * (_scaleWidth / 100.0));

                    // then, if we're maintaining the aspect ratio, update the height
                    if (MaintainAspectRatio)
                    {
                        ScaleHeight = _scaleWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Works like PageHeight: page width 2 gives scale 200 and an absolute width of twice the
        /// original.
        /// </summary>
        public int PageWidth
        {
            get
            {
                return _pageWidth;
            }

            set
            {
                if (_pageWidth != value)
                {
                    // update the page width
                    UpdatePageWidth(value);

                    // set the new scale
                    UpdateScaleWidth(value * 100);

                    // and the new absolute width
                    UpdateAbsoluteWidth(_originalWidth * value);

                    // if we're maintaining the aspect ratio, update the height
                    if (_maintainAspectRatio)
                    {
                        PageHeight = _pageWidth;
                    }
                }
            }
        }

        /// <summary>
        /// The Update methods set the field and raise the change without any cross-updates; the
        /// public setters call them so one change does not set off another.
        /// </summary>
        private void UpdateAbsoluteHeight(double newValue)
        {
            var old = _absoluteHeight;
            _absoluteHeight = newValue;
            RaisePropertyChanged("AbsoluteHeight", old, newValue, true);
        }

        private void UpdateAbsoluteWidth(double newValue)
        {
            var old = _absoluteWidth;
            _absoluteWidth = newValue;
            RaisePropertyChanged("AbsoluteWidth", old, newValue, true);
        }

        private void UpdateScaleHeight(int newValue)
        {
            var old = _scaleHeight;
            _scaleHeight = newValue;
            RaisePropertyChanged("ScaleHeight", old, newValue, true);
        }

        private void UpdateScaleWidth(int newValue)
        {
            var old = _scaleWidth;
            _scaleWidth = newValue;
            RaisePropertyChanged("ScaleWidth", old, newValue, true);
        }

        private void UpdatePageWidth(int newValue)
        {
            var old = _pageWidth;
            _pageWidth = newValue;
            RaisePropertyChanged("PageWidth", old, newValue, true);
        }

        private void UpdatePageHeight(int newValue)
        {
            var old = _pageHeight;
            _pageHeight = newValue;
            RaisePropertyChanged("PageHeight", old, newValue, true);
        }
    }
}
