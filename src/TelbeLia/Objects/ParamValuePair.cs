using System;
using System.Collections;


namespace TelbeLia.Objects
{
    #region ParamValuePair
    /// <summary>
    /// Содержит пару Имя-Значение
    /// </summary>
    public class ParamValuePair
    {
        protected string m_name = "";
        protected string m_value = "";
        //---------------------
        /// <summary>
        /// Конструктор по-умолчанию
        /// </summary>
        public ParamValuePair()
        {
        }
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="pair"> Источник </param>
        public ParamValuePair(ParamValuePair pair)
        {
            Copy(pair);
        }

        /// <summary>
        /// Проводит плибокое копирование поля pair
        /// </summary>
        /// <param name="pair">Источник</param>
        public void Copy(ParamValuePair pair)
        {
            m_name = pair.m_name;
            m_value = pair.m_value;
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// Значение
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
    #endregion
    //-------------------------------------------------------------------------------------
    #region ParamValuePairList
    /// <summary>
    /// Список пар ParamValuePair
    /// </summary>
    public class ParamValuePairList
    {
        private ArrayList m_list = new ArrayList();
        //--------------------
        /// <summary>
        /// Конструктор по-умолчанию
        /// </summary>
        public ParamValuePairList()
        {
        }
		/// <summary>
		/// Удаляет все элементы из списка
		/// </summary>
		public void Clear()
		{
			m_list.Clear();
		}
        /// <summary>
        /// Добавляет пару имя-значение в конец списка
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="val">Значение</param>
        /// <returns> индекс новой пары</returns>
        public int AddItem(string name, string val)
        {
            return InsertItem(m_list.Count, name, val);
        }
        /// <summary>
        /// Добавляет пару в конец списка
        /// </summary>
        /// <param name="item">Пара</param>
        /// <returns> индекс новой пары</returns>
        public int AddItem(ParamValuePair item)
        {
            return InsertItem(m_list.Count, item);
        }
        /// <summary>
        /// Добавляет пару имя-значение в заданную позицию списка
        /// </summary>
        /// <param name="index"> Позиция</param>
        /// <param name="name"> Имя</param>
        /// <param name="val"> Значение</param>
        public int InsertItem(int index, string name, string val)
        {
            ParamValuePair pair = new ParamValuePair();
            pair.Name = name;
            pair.Value = val;
            m_list.Insert(index, pair);
            return index;
        }
        /// <summary>
        /// Добавляет пару в заданную позицию списка
        /// </summary>
        /// <param name="index"> Позиция</param>
        /// <param name="item"> Пара </param>
        public int InsertItem(int index, ParamValuePair item) 
        {
            m_list.Insert(index, item);
            return index;
        }
        /// <summary>
        /// Возвращает количество пар в списке
        /// </summary>
        public int Count
        {
            get { return m_list.Count; }
        }
        /// <summary>
        /// Возвращает пару с заданным номером
        /// </summary>
        /// <param name="index"> номер</param>
        /// <returns> Пара</returns>
        public ParamValuePair Item(int index)
        {
            ParamValuePair pair = (ParamValuePair)(m_list[index]);
            return pair;
        }
    }
    #endregion
}
