/*
 * Shows a stack of panels one at a time and moves between them, asking permission before each move
 * and reporting after it. Every move goes through GoTo, whether it comes from GoToNext, GoToPrev,
 * the optional Next and Prev buttons or OnLoad. GoTo clamps the target, asks the PanelChanging
 * handler, and then either raises Finish when the last panel is requested again or shows the new
 * panel and raises PanelChanged. Panels are resized to fill the client area, and colour changes
 * are passed on to panel controls that still carry the old colour.
 */
namespace TelbeLia.Controls
{
    using CrossPlatform;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    [Designer(typeof(WizardCtrlDesinger))]
    public class WizardCtrl : UserControl
    {
        /// <summary>
        /// Index of the visible panel. Only GoTo changes it, and it is 0 even before any panel
        /// exists.
        /// </summary>
        private int m_index = 0;
        /// <summary>
        /// Set to true just before Finish is raised, and only when a Finish handler is attached.
        /// Nothing resets it.
        /// </summary>
        private bool m_HasReachedEnd = false;
        /// <summary>
        /// External buttons that drive the wizard. Their setters accept only controls that are
        /// outside the wizard.
        /// </summary>
        private Control m_nextButton = null;
        private Control m_prevButton = null;
        private WizardCtrlPlanelCollection m_panels = null;

        /// <summary>
        /// PanelChanging returns a bool. When several handlers are attached, only the last
        /// handler's result counts, as with any multicast delegate that returns a value.
        /// </summary>
        public event PanelChangingEventHanler PanelChanging;
        public event PanelChangedEventHanler PanelChanged;

        public event FinishEventHanler Finish;

        public WizardCtrl()
        {
            this.InitializeComponent();
            this.m_panels = new WizardCtrlPlanelCollection(this);
        }

        /// <summary>
        /// Makes every WizardCtrlPanel child fill the client rectangle. Other child controls keep
        /// their own bounds.
        /// </summary>
        private void CalculateLayout()
        {
            foreach (Control control in base.Controls)
            {
                if (control is WizardCtrlPanel)
                {
                    control.Location = base.ClientRectangle.Location;
                    control.Size = base.ClientRectangle.Size;
                }
            }
        }

        /// <summary>
        /// Sets the named public property by reflection on the control and all its descendants,
        /// children before the parent. Controls without the property are skipped, and an exception
        /// stops the work on that control silently, leaving children that were already set as they
        /// are.
        /// </summary>
        protected void ChangePropertyRecursive(Control control, string propertyName, object newValue)
        {
            if (control != null)
            {
                try
                {
                    foreach (Control control2 in control.Controls)
                    {
                        this.ChangePropertyRecursive(control2, propertyName, newValue);
                    }
                    PropertyInfo property = control.GetType().GetProperty(propertyName);
                    if (property != null)
                    {
                        property.SetValue(control, newValue, null);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Works like the other overload but changes a control only when its current value equals
        /// oldValue, and only then looks at its children. A panel with a different colour therefore
        /// keeps that colour and protects its whole subtree, so controls with their own colour keep
        /// it.
        /// </summary>
        protected void ChangePropertyRecursive(Control control, string propertyName, object oldValue, object newValue)
        {
            if (control != null)
            {
                try
                {
                    PropertyInfo property = control.GetType().GetProperty(propertyName);
                    if ((property != null) && property.GetValue(control, null).Equals(oldValue))
                    {
                        foreach (Control control2 in control.Controls)
                        {
                            this.ChangePropertyRecursive(control2, propertyName, oldValue, newValue);
                        }
                        property.SetValue(control, newValue, null);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// True when child is the container itself or lies anywhere below it. Each child's subtree
        /// is also searched, which covers nested containers.
        /// </summary>
        private static bool ContainsControl(Control container, Control child)
        {
            if (object.ReferenceEquals(container, child))
            {
                return true;
            }
            if (container.Contains(child))
            {
                return true;
            }
            foreach (Control control in container.Controls)
            {
                if (ContainsControl(control, child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clamps the target into 0 to Count-1, so GoTo(-3) gives 0 and GoTo(9) with 4 panels gives
        /// 3. With no panels nothing happens. Without a PanelChanging handler every move is
        /// allowed. Returns the index that is shown afterwards.
        /// </summary>
        public int GoTo(int index)
        {
            bool canMove = false;
            if (canMove = this.m_panels.Count != 0)
            {
                index = (index < 0) ? 0 : Math.Min(index, this.m_panels.Count - 1);
                // Staying on a panel that is not the last is no change: its leave checks don't run
                // (the load shows the first panel this way).
                if (this.PanelChanging != null && (index != this.m_index || index == this.m_panels.Count - 1))
                {
                    PanelChangingEventArgs eventArgs = new PanelChangingEventArgs(this, this.m_index, index);
                    canMove = this.PanelChanging(this, eventArgs);
                }
                Tracer.Trace("MoveNext: Can move is " + canMove);
                if (canMove)
                {
                    // Finishing happens only when the last panel is requested while it is already
                    // shown. With 3 panels, GoToNext from 1 shows panel 2, and a second GoToNext
                    // asks for 3, which is clamped to 2 and raises Finish instead of moving.
                    // Without a Finish handler that request does nothing.
                    if ((this.m_index == (this.m_panels.Count - 1)) && (index == (this.m_panels.Count - 1)))
                    {
                        Tracer.Trace("MoveNext: Have Reached finish");
                        if (this.Finish != null)
                        {
                            this.m_HasReachedEnd = true;
                            FinishEventArgs finishArgs = new FinishEventArgs();
                            this.Finish(this, finishArgs);
                            Tracer.Trace("MoveNext: Ran Finish");
                        }
                    }
                    else
                    {
                        // XOR swap: m_index receives the new index and index keeps the old one for
                        // the PanelChanged arguments. For example, old 1 and new 2 give num 3,
                        // then index 1, then num 2.
                        int num = index ^ this.m_index;
                        index ^= num;
                        num ^= index;
                        this.m_index = num;
                        Tracer.Trace("MoveNext: New index is : " + this.m_index);
                        // Only the panel at m_index stays visible, and every other panel in the
                        // collection is hidden.
                        for (int i = 0; i < this.m_panels.Count; i++)
                        {
                            this.m_panels[i].Visible = i == this.m_index;
                        }
                        if (this.PanelChanged != null)
                        {
                            // Passes the new index first and the previous one second.
                            PanelChangedEventArgs changedArgs = new PanelChangedEventArgs(this, this.m_index, index);
                            this.PanelChanged(this, changedArgs);
                        }
                    }
                }
            }
            return this.m_index;
        }

        public int GoToNext()
        {
            return this.GoTo(this.m_index + 1);
        }

        public int GoToPrev()
        {
            return this.GoTo(this.m_index - 1);
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.Name = "WizardCtrl";
            base.Size = new Size(0x219, 0x145);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Each click moves through GoTo, so PanelChanging can still block it.
        /// </summary>
        private void m_nextButton_Click(object sender, EventArgs e)
        {
            this.GoToNext();
        }

        /// <summary>
        /// If the button is moved into the wizard, it is released, because the setter never accepts
        /// a control inside the wizard. Setting null also removes its handlers.
        /// </summary>
        private void m_nextButton_ParentChanged(object sender, EventArgs e)
        {
            if (ContainsControl(this, this.NextButton))
            {
                this.NextButton = null;
            }
        }

        private void m_prevButton_Click(object sender, EventArgs e)
        {
            this.GoToPrev();
        }

        private void m_prevButton_ParentChanged(object sender, EventArgs e)
        {
            if (ContainsControl(this, this.PrevButton))
            {
                this.PrevButton = null;
            }
        }

        /// <summary>
        /// Both size events run the layout again, so the panels follow every resize.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            this.CalculateLayout();
        }

        /// <summary>
        /// At design time no panel is chosen, so panels are not hidden and no wizard events are
        /// raised.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!base.DesignMode)
            {
                this.GoTo(0);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.CalculateLayout();
        }

        public bool HasReachedEnd
        {
            get
            {
                return this.m_HasReachedEnd;
            }
        }

        public int Index
        {
            get
            {
                return this.m_index;
            }
        }

        /// <summary>
        /// Content serialization makes the designer write out the panels in the collection rather
        /// than the collection itself.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WizardCtrlPlanelCollection Panels
        {
            get
            {
                return this.m_panels;
            }
        }

        [DefaultValue((string) null)]
        public Control NextButton
        {
            get
            {
                return this.m_nextButton;
            }
            // A control already inside the wizard is ignored and the current button stays. Null is
            // always accepted and only removes the old button's handlers. The old handlers are
            // removed before the new ones are added, so setting the same button twice still moves
            // the wizard only once per click.
            set
            {
                if (!ContainsControl(this, value) || (value == null))
                {
                    if (this.m_nextButton != null)
                    {
                        this.m_nextButton.Click -= new EventHandler(this.m_nextButton_Click);
                        this.m_nextButton.ParentChanged -= new EventHandler(this.m_nextButton_ParentChanged);
                    }
                    if ((this.m_nextButton = value) != null)
                    {
                        this.m_nextButton.Click += new EventHandler(this.m_nextButton_Click);
                        this.m_nextButton.ParentChanged += new EventHandler(this.m_nextButton_ParentChanged);
                    }
                }
            }
        }

        [DefaultValue((string) null)]
        public Control PrevButton
        {
            get
            {
                return this.m_prevButton;
            }
            // Follows the same rules as NextButton, but its clicks move one panel back.
            set
            {
                if (!ContainsControl(this, value) || (value == null))
                {
                    if (this.m_prevButton != null)
                    {
                        this.m_prevButton.Click -= new EventHandler(this.m_prevButton_Click);
                        this.m_prevButton.ParentChanged -= new EventHandler(this.m_prevButton_ParentChanged);
                    }
                    if ((this.m_prevButton = value) != null)
                    {
                        this.m_prevButton.Click += new EventHandler(this.m_prevButton_Click);
                        this.m_prevButton.ParentChanged += new EventHandler(this.m_prevButton_ParentChanged);
                    }
                }
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // The old colour is read from base before it is replaced, because it tells
            // ChangePropertyRecursive which controls still use the wizard's colour. Setting the
            // same colour again does nothing.
            set
            {
                if (!base.BackColor.Equals(value))
                {
                    foreach (WizardCtrlPanel panel in this.Panels)
                    {
                        this.ChangePropertyRecursive(panel, "BackColor", base.BackColor, value);
                    }
                    base.BackColor = value;
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            // Passes the text colour on to the panels in the same way as BackColor.
            set
            {
                if (!base.ForeColor.Equals(value))
                {
                    foreach (WizardCtrlPanel panel in this.Panels)
                    {
                        this.ChangePropertyRecursive(panel, "ForeColor", base.ForeColor, value);
                    }
                    base.ForeColor = value;
                }
            }
        }

        public class FinishEventArgs : EventArgs
        {
        }

        public delegate void FinishEventHanler(WizardCtrl sender, WizardCtrl.FinishEventArgs eventArgs);

        /// <summary>
        /// Sent after a move, with the index now shown and the one shown before it.
        /// </summary>
        public class PanelChangedEventArgs : EventArgs
        {
            private int m_currentPanelIndex = -1;
            private int m_prevPanelIndex = -1;
            private WizardCtrl m_wizard;

            public PanelChangedEventArgs(WizardCtrl wizard, int currentPanelIndex, int prevPanelIndex)
            {
                this.m_wizard = wizard;
                this.m_currentPanelIndex = currentPanelIndex;
                this.m_prevPanelIndex = prevPanelIndex;
            }

            public int CurrentPanelIndex
            {
                get
                {
                    return this.m_currentPanelIndex;
                }
            }

            public int PrevPanelIndex
            {
                get
                {
                    return this.m_prevPanelIndex;
                }
            }

            private WizardCtrl Wizard
            {
                get
                {
                    return this.m_wizard;
                }
            }
        }

        public delegate void PanelChangedEventHanler(WizardCtrl sender, WizardCtrl.PanelChangedEventArgs eventArgs);

        /// <summary>
        /// Sent before a move, with the visible index and the clamped target. The handler's bool
        /// answer allows or blocks the move.
        /// </summary>
        public class PanelChangingEventArgs : EventArgs
        {
            private int m_currentPanelIndex = -1;
            private int m_newPanelIndex = -1;
            private WizardCtrl m_wizard;

            public PanelChangingEventArgs(WizardCtrl wizard, int currentPanelIndex, int newPanelIndex)
            {
                this.m_wizard = wizard;
                this.m_currentPanelIndex = currentPanelIndex;
                this.m_newPanelIndex = newPanelIndex;
            }

            public int CurrentPanelIndex
            {
                get
                {
                    return this.m_currentPanelIndex;
                }
            }

            public int NewPanelIndex
            {
                get
                {
                    return this.m_newPanelIndex;
                }
            }

            private WizardCtrl Wizard
            {
                get
                {
                    return this.m_wizard;
                }
            }
        }

        public delegate bool PanelChangingEventHanler(WizardCtrl sender, WizardCtrl.PanelChangingEventArgs eventArgs);
    }

    /// <summary>
    /// Lets the control be selected in the designer but not moved or resized there.
    /// </summary>
    internal class ToolboxPanelDesinger : ParentControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return (SelectionRules.Visible | SelectionRules.Locked);
            }
        }
    }
}
