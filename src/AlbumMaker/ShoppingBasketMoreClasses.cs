/*
 * Provides event-argument types and a Collection subclass that raises an event after each clear,
 * insert, remove or replace. Handlers therefore see the list already changed, while the remove and
 * replace events still carry the item that left.
 */
using System;

using System.Collections.ObjectModel;

namespace AlbumMaker
{
#region Public classes

    #region Supporting NotifyCollection related classes

    public class ClearItemsArgs<T> : EventArgs
    {
    }

    public class InsertItemArgs<T> : EventArgs
    {
        private int m_index;
        private T m_item;

        public int Index
        {
            get { return m_index; }
        }

        public T Item
        {
            get { return m_item; }
        }

        public InsertItemArgs(int index, T item)
        {
            m_index = index;
            m_item = item;
        }
    }

    public class RemoveItemArgs<T> : EventArgs
    {
        private int m_index;
        private T m_item;

        public int Index
        {
            get { return m_index; }
        }

        public T Item
        {
            get { return m_item; }
        }

        public RemoveItemArgs(int index, T item)
        {
            m_index = index;
            m_item = item;
        }
    }

    public class SetItemArgs<T> : EventArgs
    {
        private int m_index;
        private T m_item;
        private T m_prevItem;

        public int Index
        {
            get { return m_index; }
        }

        public T Item
        {
            get { return m_item; }
        }

        public T PrevItem
        {
            get { return m_prevItem; }
        }

        public SetItemArgs(int index, T item, T prevItem)
        {
            m_index = index;
            m_item = item;
            m_prevItem = prevItem;
        }
    }

    /// <summary>
    /// Raises events after each change, so a handler that throws leaves the change already applied.
    /// </summary>
    public class NotifyCollection<T> : Collection<T>
    {
        public event EventHandler<ClearItemsArgs<T>> ClearItemsEvent;
        public event EventHandler<InsertItemArgs<T>> InsertItemEvent;
        public event EventHandler<RemoveItemArgs<T>> RemoveItemEvent;
        public event EventHandler<SetItemArgs<T>> SetItemEvent;

        /// <summary>
        /// No items are passed to the handler, because the list is already empty when the event
        /// fires.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            if (this.ClearItemsEvent != null)
            {
                this.ClearItemsEvent(this, new ClearItemsArgs<T>());
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (this.InsertItemEvent != null)
            {
                this.InsertItemEvent(this, new InsertItemArgs<T>(index, item));
            }
        }

        /// <summary>
        /// The item is captured before base removal, because that index refers to a different item
        /// or is out of range afterwards.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (this.RemoveItemEvent != null)
            {
                this.RemoveItemEvent(this, new RemoveItemArgs<T>(index, item));
            }
        }

        /// <summary>
        /// The previous item is read first so handlers receive both the old and the new value for
        /// the same index.
        /// </summary>
        protected override void SetItem(int index, T item)
        {
            T prevItem = this[index];
            base.SetItem(index, item);
            if (this.SetItemEvent != null)
            {
                this.SetItemEvent(this, new SetItemArgs<T>(index, item, prevItem));
            }
        }
    }
    #endregion

    #endregion
}
