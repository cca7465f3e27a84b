/*
 * Makes the picture push button checkable: its checked state is simply the Pushed state, so the
 * pushed image and colour stay on while checked. A press or the Enter key checks it, and pressing
 * an ungrouped checked button unchecks it. When Group is on, checking one button clears the first
 * checked, grouped sibling under the same parent and raises that sibling's CheckedChanged. Hover
 * effects are held back while checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelbeLia.Controls {
    [DefaultEvent("CheckedChanged")]
    public class ImageRadioButtonCtrl : ImagePushButtonCtrl {
        /// <summary>
        /// Raised by the Checked setter when the value really changes, and on a sibling that
        /// grouping unchecks.
        /// </summary>
        public event EventHandler CheckedChanged;
        /// <summary>
        /// Exclusive selection holds only among siblings that also have this flag set; an ungrouped
        /// button is never cleared by others and toggles itself.
        /// </summary>
        protected bool m_group = false;

        public bool Checked {
            get { return m_buttonState == ImagePushButtonState.Pushed; }
            set {
                // Assigning the value it already has does nothing and raises no event.
                if (this.Checked != value) {
                    m_buttonState = (value ? ImagePushButtonState.Pushed : ImagePushButtonState.Normal);
                    base.Image = GetPaintImage(m_buttonState);
                    this.Invalidate();

                    // This button's own event fires before any sibling is cleared, so a handler
                    // here can still see the old checked sibling.
                    if (CheckedChanged != null) {
                        CheckedChanged(this, new EventArgs());
                    }

                    if (m_group) {
                        if (this.Parent != null) {
                            foreach (Control controlSibling in this.Parent.Controls) {
                                if (controlSibling is ImageRadioButtonCtrl) {
                                    if (object.ReferenceEquals(this, controlSibling) == false) {
                                        ImageRadioButtonCtrl siblingImageRadioButtonCtrl = (ImageRadioButtonCtrl)controlSibling;
                                        // Only checking clears a sibling, so unchecking can leave
                                        // the group with nothing checked. The break stops after
                                        // the first checked sibling, which is enough while the
                                        // group keeps at most one checked.
                                        if (value && (siblingImageRadioButtonCtrl.m_buttonState == ImagePushButtonState.Pushed && siblingImageRadioButtonCtrl.m_group)) {
                                            siblingImageRadioButtonCtrl.m_buttonState = ImagePushButtonState.Normal;
                                            siblingImageRadioButtonCtrl.Image = siblingImageRadioButtonCtrl.GetPaintImage(siblingImageRadioButtonCtrl.m_buttonState);
                                            siblingImageRadioButtonCtrl.Invalidate();

                                            if (siblingImageRadioButtonCtrl.CheckedChanged != null) {
                                                siblingImageRadioButtonCtrl.CheckedChanged(siblingImageRadioButtonCtrl, new EventArgs());
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool Group {
            get { return m_group; }
            set { m_group = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if (this.Enabled) {
                // An unchecked button becomes checked at once on the press, and the first checked,
                // grouped sibling is cleared and told through its CheckedChanged.
                if (m_buttonState != ImagePushButtonState.Pushed) {
                    base.Image = GetPaintImage(m_buttonState = ImagePushButtonState.Pushed);
                    this.Invalidate();
                    if (m_group) {
                        if (this.Parent != null) {
                            foreach (Control controlSibling in this.Parent.Controls) {
                                if (controlSibling is ImageRadioButtonCtrl) {
                                    if (object.ReferenceEquals(this, controlSibling) == false) {
                                        ImageRadioButtonCtrl siblingImageRadioButtonCtrl = (ImageRadioButtonCtrl)controlSibling;
                                        if (siblingImageRadioButtonCtrl.m_buttonState == ImagePushButtonState.Pushed && siblingImageRadioButtonCtrl.m_group) {
                                            siblingImageRadioButtonCtrl.Image = siblingImageRadioButtonCtrl.GetPaintImage(siblingImageRadioButtonCtrl.m_buttonState = ImagePushButtonState.Normal);
                                            siblingImageRadioButtonCtrl.Invalidate();

                                            if (siblingImageRadioButtonCtrl.CheckedChanged != null) {
                                                siblingImageRadioButtonCtrl.CheckedChanged(siblingImageRadioButtonCtrl, new EventArgs());
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // A checked button unchecks only when ungrouped, going to Active because the
                    // pointer is over it; a grouped checked button stays checked.
                    if (m_group == false) {
                        base.Image = GetPaintImage(m_buttonState = ImagePushButtonState.Active);
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Release changes no state and, without the base call, skips the push button's click
        /// logic; it takes focus so that the Enter key reaches OnKeyDown.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            if (this.Enabled) {
                this.Focus();
                this.Invalidate();
            }
        }

        /// <summary>
        /// The push button's hover swap runs only while unchecked, so the checked image survives
        /// the pointer passing over.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            if (this.Enabled) {
                if (m_buttonState != ImagePushButtonState.Pushed) {
                    base.OnMouseEnter(e);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            if (this.Enabled) {
                if (m_buttonState != ImagePushButtonState.Pushed) {
                    base.OnMouseLeave(e);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // Enter (key value 13) goes through OnMouseDown, so the keyboard follows the same
            // check, toggle and group rules as a press.
            if (e.KeyValue == 13) {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }
        }

    }
}
