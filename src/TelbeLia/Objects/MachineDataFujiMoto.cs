/*
 * Printer settings for the FUJIMOTO driver type: MachineData plus a hot-folder path. The default
 * and MachineData constructors reset through Clean, which chains to the base and then fixes
 * DriverType. The copy constructor and CloneConcreteMachine go through the typed Copy. The
 * overridden Copy(MachineData) is the polymorphic entry point and casts its source to this type.
 */
using System.Xml.Serialization; 

namespace TelbeLia.Objects
{
    /// <summary>
    /// Содержит данные о принтере FujiMoto
    /// </summary>
    public class MachineDataFujiMoto: MachineData
    {
        #region Переменные и свойства

        protected string m_hotFolder;
        
        #endregion
        //--------------------------------------

        #region Конструкторы <открытые>

        /// <summary>
        /// Конструктор по-умолчанию
        /// </summary>
        public MachineDataFujiMoto()
        {
            // Clean runs the base reset, empties the hot folder and sets DriverType to FUJIMOTO.
            Clean(); 
        }
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="source">Источник данных</param>
        public MachineDataFujiMoto(MachineData source)
        {
            Clean();
            // Copies only the MachineData part; m_hotFolder keeps the empty value set by Clean.
            base.Copy(source); 
        }
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="source">Источник данных</param>
        public MachineDataFujiMoto(MachineDataFujiMoto source)
        {
            // Clean is not called; the typed Copy overwrites the base fields and the hot folder
            // from source.
            Copy(source); 
        }

        #endregion
        //--------------------------------------

 
        #region Инициализация и копирование экземпляра

        /// <summary>
        /// Очищает все поля
        /// </summary>
        public override void Clean()
        {
            base.Clean();
            m_hotFolder="";
            this.DriverType = MachineDrivers.FUJIMOTO;
        }

        /// <summary>
        /// Копирует параметры объекта-источника
        /// </summary>
        /// <param name="source">объект-источник</param>
        public void Copy(MachineDataFujiMoto source)
        {
            base.Copy(source); 
            this.m_hotFolder = source.m_hotFolder;
        }

        #endregion  //Инициализация и копирование экземпляра
        //--------------------------------------

        #region Свойства
        /// <summary>
        /// Путь к "горячей" папке
        /// </summary>
        public string HotFolder
        {
            get { return this.m_hotFolder;  }
            set { this.m_hotFolder = value; }
        }

        #endregion  //Свойства
        //--------------------------------------


        #region Переопределяемые методы

        public override void Copy(MachineData source)
        {
            // The cast is outside the try block, so a source of another MachineData type throws
            // InvalidCastException to the caller. Only exceptions raised inside the typed Copy are
            // swallowed.
            MachineDataFujiMoto data = (MachineDataFujiMoto)source;
            try
            {
                Copy(data);
            }
            catch
            {
            }
        }
        //-------------------------------------
        public override MachineData CloneConcreteMachine()
        {
            // ========== Полное клонирование =======
            MachineDataFujiMoto data = new MachineDataFujiMoto();
            // The argument's static type is MachineDataFujiMoto, so this binds to the typed Copy
            // and the clone gets the hot folder too.
            data.Copy(this);
            return data;
        }

        #endregion
    }
}
