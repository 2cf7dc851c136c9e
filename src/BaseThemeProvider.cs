using C1.Win.CynoLio;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Encapsulates a set of styles related to theme.
    /// </summary>
    public abstract class BaseThemeProvider : INotifyPropertyChanged, IDisposable
    {
        #region fields
        /// <summary>
        /// Its FontChanged event is forwarded as a CurrentTheme change, and its Font is the
        /// fallback for unset Font properties.
        /// </summary>
        private Control _control;
        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseThemeProvider"/> class.
        /// </summary>
        protected BaseThemeProvider() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseThemeProvider"/> class.
        /// </summary>
        /// <param name="control">The parent control.</param>
        protected BaseThemeProvider(Control control)
        {
            // DefaultTheme and CurrentTheme take whatever EmptyTheme holds after each
            // CreateEmptyTheme call, so they are distinct instances only if each call assigns a
            // new one. Only CurrentTheme changes are forwarded.
            Control = control;
            CreateEmptyTheme();
            DefaultTheme = EmptyTheme;
            CreateEmptyTheme();
            CurrentTheme = EmptyTheme;

            CreateEmptyTheme();

            CurrentTheme.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Creates an empty theme. Override to create you own theme.
        /// </summary>
        protected abstract void CreateEmptyTheme();
        #region Properties
        /// <summary>
        /// Indicates whether the object is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Indicates an instance of unsustandard styles creator.
        /// </summary>
        public object InnerTheme { get; private set; }

        /// <summary>
        /// Gets empty theme.
        /// </summary>
        public BaseStyle EmptyTheme { get; protected set; }

        /// <summary>
        /// Gets the styles values of which are set by default.
        /// </summary>
        public BaseStyle DefaultTheme { get; private set; }

        /// <summary>
        /// Gets the current theme. In contrast with DefaultTheme, values of which does not change, the current theme store the values changed by the attached theme.
        /// </summary>
        public BaseStyle CurrentTheme { get; private set; }

        /// <summary>
        /// Gets or sets the parent control where the theme is applied.
        /// </summary>
        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control != value)
                {
                    // Moving the handler keeps the old control from referencing this provider.
                    if (_control != null)
                    {
                        _control.FontChanged -= OnFontChanged;
                    }
                    _control = value;
                    if (_control != null)
                    {
                        _control.FontChanged += OnFontChanged;
                    }
                }
            }
        }
        #endregion //Properties

        /// <summary>
        /// Gets a value indicating whether the theme provider is updating.
        /// </summary>
        protected bool Updating
        {
            get { return _updating > 0; }
        }

        private int _updating;
        /// <summary>
        /// Suspends notification.
        /// </summary>
        public virtual void BeginUpdate()
        {
            _updating++;
        }





        /// <summary>
        /// Resumes notification.
        /// </summary>
        public virtual void EndUpdate()
        {
            // Only the outermost call notifies, once. For example, two BeginUpdate calls need two
            // EndUpdate calls. An unmatched call is clamped back to zero without notifying.
            if (--_updating == 0)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(CurrentTheme)));
            }
            if (_updating < 0)
            {
                _updating = 0;
            }
        }

        /// <summary>
        /// Applies theme to the current style.
        /// </summary>
        /// <param name="newTheme">New theme to apply.</param>
        public void ApplyTheme(object newTheme)
        {
            if (IsDisposed) return;

            BeginUpdate();
            InnerTheme = newTheme;

            // A null theme restores both themes from EmptyTheme. Otherwise both receive the theme.
            // Changes from CurrentTheme are dropped while updating, so the single notification
            // comes from EndUpdate.
            if(newTheme == null)
            {
                CurrentTheme.Copy(EmptyTheme);
                DefaultTheme.Copy(EmptyTheme);
            }
            else
            {
                CurrentTheme.ApplyTheme(newTheme);
                DefaultTheme.ApplyTheme(newTheme);
            }
            
            EndUpdate();

        }
        #region Implementation details
        /// <summary>
        /// Occurs when a property inside of the theme provider is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the @see cref="E:PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The object which has dispatched the event.</param>
        /// <param name="e">An instance of <see cref="PropertyChangedEventArgs"/> class that contains a name of the changed property.</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Updating && !IsDisposed)
            {
                PropertyChanged?.Invoke(this, e);
            }
        }

        private void OnFontChanged(object sender, EventArgs e)
        {
            // Unset Font properties resolve to the control's font, so a font change is reported as
            // a change of the whole current theme.
            OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(CurrentTheme)));
        }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">A value to indicate whether to release the managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Set first so OnPropertyChanged stays silent while the themes are torn down.
                IsDisposed = true;
                if (CurrentTheme != null)
                {
                    CurrentTheme.PropertyChanged -= OnPropertyChanged;
                    CurrentTheme.Dispose();
                }

                if (Control != null)
                {
                    Control.FontChanged -= OnFontChanged;
                }

                DefaultTheme?.Dispose();
                EmptyTheme?.Dispose();
            }

        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion//Implementation details
    }
}
