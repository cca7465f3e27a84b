/*
 * Holds the pages of a WizardCtrl as a typed list and keeps the owner's Controls in step with it.
 * Adding or inserting a page makes it a child control that fills the owner's client area.
 * Replacing a page swaps the old control for the new one, and removing a page detaches its
 * control. Without an owner the class works as a plain list.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Windows.Forms;

namespace TelbeLia.Controls
{

	[Serializable()]
	public class WizardCtrlPlanelCollection : CollectionBase
	{
		
		/// <summary>
		/// May be null; every hook checks it before touching the owner's controls.
		/// </summary>
		private WizardCtrl m_owner;
		
		public WizardCtrlPlanelCollection(WizardCtrl owner)
		{
			this.m_owner = owner;
		}
		
		public WizardCtrlPanel this[int index]
		{
			get
			{
				return (WizardCtrlPanel)List[index];
			}
			set
			{
				this.List[index]=value;
			}
		}
		
		public int Add(WizardCtrlPanel value)
		{
			return this.List.Add(value);
		}
		
		public int IndexOf(WizardCtrlPanel value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, WizardCtrlPanel value)
		{
			List.Insert(index, value);
        }
		
		public void Remove(WizardCtrlPanel value)
		{
			List.Remove(value);
		}
		
		public bool Contains(WizardCtrlPanel value)
		{
			return List.Contains(value);
		}

        protected override void OnValidate(Object value)
		{
			
			// CollectionBase calls this before each insert, set and remove. The check compares
			// exact types, so even a subclass of WizardCtrlPanel is rejected.
			if (value.GetType() != typeof(WizardCtrlPanel))
				
				throw (new ArgumentException("value must be of type WizardCtrlPanel.", "value"));
		}
		
        protected override void OnSetComplete(int index, Object oldValue, Object newValue)
		{

			base.OnSetComplete(index, oldValue, newValue);
			
			if (m_owner != null)
				
			{
				
				if (oldValue is WizardCtrlPanel && newValue is WizardCtrlPanel)
					
				{
					
                    // The old page is detached before the new one is attached. If the same panel
                    // is set again, it is removed and then re-added.
                    if (m_owner.Controls.Contains(oldValue as WizardCtrlPanel))
                    {
						
                        m_owner.Controls.Remove(oldValue as WizardCtrlPanel);
						
					}

                    if (!m_owner.Controls.Contains(newValue as WizardCtrlPanel))
                    {
                        m_owner.Controls.Add(newValue as WizardCtrlPanel);
					}
					
				}
				
			}
			
		}
		
        protected override void OnInsertComplete(int index, Object value)
		{

			base.OnInsertComplete(index, value);
			
			if (m_owner != null)
				
			{
				
				if (value is WizardCtrlPanel)
					
				{

                    WizardCtrlPanel control = value as WizardCtrlPanel;

                    // Only a panel that is not yet a child is added and sized. For example, with a
                    // client rectangle at 0,0 of 400×300, the panel is placed at 0,0 with size
                    // 400×300. A panel that is already a child keeps its position and size.
                    if (!m_owner.Controls.Contains(control))
                    {
                        m_owner.Controls.Add(control);

                        control.Location = m_owner.ClientRectangle.Location;
                        control.Size = m_owner.ClientRectangle.Size;
                    }
					
				}
				
			}
			
		}
		
        protected override void OnRemoveComplete(int index, Object value)
		{

			base.OnRemoveComplete(index, value);
			
			if (m_owner != null)
				
			{
				
				if (value is WizardCtrlPanel)
					
				{

                    WizardCtrlPanel control = value as WizardCtrlPanel;

                    if (m_owner.Controls.Contains(control))
                    {
                        // The control is only detached from the owner, not disposed.
                        m_owner.Controls.Remove(control);

                    }
					
				}
				
			}
			
		}
		
		protected override void OnClear()
		{

			base.OnClear();

			for (int i = 0; i < this.InnerList.Count; i++)
				OnRemoveComplete(i, this.InnerList[i]);

		}
		
		/// <summary>
		/// Clearing the list detaches the panels from the owner's Controls, as the set and remove
		/// hooks do.
		/// </summary>
		protected override void OnClearComplete()
		{

			base.OnClearComplete();
			
		}
		
	}
}
