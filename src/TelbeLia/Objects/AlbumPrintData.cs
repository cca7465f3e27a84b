namespace TelbeLia.Objects
{
    /// <summary>
    /// Параметры печати для одного формата фотоальбома
    /// </summary>
    public class AlbumPrintData
    {
        #region Пеpеменные и свойства

         /// <summary>
        /// Метод печати
        /// </summary>
        protected PrintMethodTypes m_printMethod = PrintMethodTypes.AsIs;

        /// <summary>
        /// Ширина разворота
        /// </summary>
        protected  double m_pageWidth=0;
        /// <summary>
        /// Высота страницы
        /// </summary>
        protected double m_pageHeight=0;
        /// <summary>
        /// Выступы крышки по краю страницы
        /// </summary>
        protected double m_coverLeftMargin= 0;
        /// <summary>
        /// Выступы крышки по краю страницы
        /// </summary>
        protected double m_coverRightMargin =0;
        /// <summary>
        /// Выступы крышки по краю страницы
        /// </summary>
        protected double m_coverTopMargin =0;
        /// <summary>
        /// Выступы крышки по краю страницы
        /// </summary>
        protected double m_coverBottomMargin=0;
        // ------ margins of the fotos placed on the right-inner page edges
        protected double m_topMargin =0;
        protected double m_leftMargin  =0;
        protected double m_bottomMargin =0;
        protected double m_rightMargin =0;
        /// <summary>
        /// Сторона развернутой страницы к которой прижимается фотография
        /// </summary>
        protected GutterTypes m_gutterType = GutterTypes.None;

        /// <summary>
        /// Ширина крышки
        /// </summary>
        protected double m_coverWidth;
        /// <summary>
        /// Высота крышки
        /// </summary>
        protected double m_coverHeight;
        /// <summary>
        /// Толщина одного разворота (в листах бумаги)
        /// </summary>
        protected double m_pageThickness=0;
        /// <summary>
        /// Минимальная ширина сплайна
        /// </summary>
        protected double m_minSplineWidth=0;
        /// <summary>
        /// Разворотов на одну печатную страницу
        /// </summary>
		protected int m_pageNumPerSheet= 1;
        /// <summary>
        /// Толщина плоской крышки (в листах бумаги)
        /// </summary>
        protected double m_coverThickness=0;
        /// <summary>
        /// Печать без полей
        /// </summary> 
        protected bool m_marginPrint=false;
        /// <summary>
        /// Печать без полей
        /// </summary> 
        protected bool m_coverMarginPrint=false;

        /// <summary>
        /// Путь к горячей папке
        /// </summary>
        protected string m_hotFolder = "";
        /// <summary>
        /// Путь к горячей папке обложки
        /// </summary>
        protected string m_hotFolderCover = "";
        /// <summary>
        /// путь к горячей папке задней обложки
        /// </summary>
        protected string m_hotFolderBackCover = "";
        /// <summary>
        /// Флаг - необходимо ли пакетировать внешнюю сторону обложки в отдельный файл
        /// </summary>
        protected bool m_separateBackCoverPDF = false;

        /// <summary>
        /// Флаг - отдельная обложка при брошюровке внакидку
        /// </summary>
        protected bool m_saddleStitchSeparateCover = false;

        #endregion
        //-------------------------------------

        #region Конструкторы и методы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AlbumPrintData()
        {
        }
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        /// <param name="printData">Источник</param>
        public AlbumPrintData(AlbumPrintData printData)
        {
            this.Copy(printData);
        }
        /// <summary>
        /// Копирует значения полей из объекта data
        /// </summary>
        /// <param name="data"> Источник</param>
        public void Copy(AlbumPrintData data)
        {
            m_printMethod = data.m_printMethod;

            m_pageWidth = data.m_pageWidth;
            m_pageHeight = data.m_pageHeight;
            m_pageThickness = data.m_pageThickness;
            m_coverThickness = data.m_coverThickness;
            m_minSplineWidth = data.m_minSplineWidth;
            m_coverLeftMargin = data.m_coverLeftMargin;
            m_coverRightMargin = data.m_coverRightMargin;
            m_coverTopMargin = data.m_coverTopMargin;
            m_coverBottomMargin = data.m_coverBottomMargin;

            m_topMargin = data.m_topMargin;
            m_leftMargin = data.m_leftMargin;
            m_bottomMargin = data.m_bottomMargin;
            m_rightMargin = data.m_rightMargin;
            m_pageNumPerSheet = data.m_pageNumPerSheet;
            m_gutterType = data.m_gutterType;

            m_coverWidth = data.m_coverWidth;
            m_coverHeight = data.m_coverHeight;

            m_hotFolder = data.m_hotFolder;
            m_hotFolderCover = data.m_hotFolderCover;
            m_hotFolderBackCover = data.m_hotFolderBackCover;
            m_separateBackCoverPDF = data.m_separateBackCoverPDF;

            m_marginPrint = data.m_marginPrint;
            m_coverMarginPrint = data.m_coverMarginPrint;

            m_saddleStitchSeparateCover = data.m_saddleStitchSeparateCover ;
        }

        /// <summary>
        /// Сравнивает все свойства объекта с аналогичными свойствами объекта data 
        /// </summary>
        /// <param name="data"> данные для сравнения</param>
        /// <returns> true, если все свойства равны</returns>
        public bool IsEqual(AlbumPrintData data)
        {
            if (
                    m_printMethod != data.m_printMethod ||

                    m_pageWidth != data.m_pageWidth ||
                    m_pageHeight != data.m_pageHeight ||
                    m_pageThickness != data.m_pageThickness ||
                    m_coverThickness != data.m_coverThickness ||
                    m_minSplineWidth != data.m_minSplineWidth ||
                    m_coverLeftMargin != data.m_coverLeftMargin ||
                    m_coverRightMargin != data.m_coverRightMargin ||
                    m_coverTopMargin != data.m_coverTopMargin ||
                    m_coverBottomMargin != data.m_coverBottomMargin ||
                    m_topMargin != data.m_topMargin ||
                    m_leftMargin != data.m_leftMargin ||
                    m_bottomMargin != data.m_bottomMargin ||
                    m_rightMargin != data.m_rightMargin ||
                    m_gutterType != data.m_gutterType ||
                    m_coverWidth != data.m_coverWidth ||
                    m_coverHeight != data.m_coverHeight ||
                    m_pageNumPerSheet != data.m_pageNumPerSheet ||
                    m_marginPrint != data.m_marginPrint ||
                    m_coverMarginPrint != data.m_coverMarginPrint ||

                    m_hotFolder != data.m_hotFolder ||
                     m_hotFolderCover != data.m_hotFolderCover ||
                     m_hotFolderBackCover != data.m_hotFolderBackCover ||
                     m_separateBackCoverPDF != data.m_separateBackCoverPDF  || 
                     m_saddleStitchSeparateCover != data.m_saddleStitchSeparateCover 
                    )
                return false;
            else
                return true;
        }

        #endregion
        //-------------------------------------

        #region Свойсва

        /// <summary>
        /// Метод печати
        /// </summary>
        public PrintMethodTypes PrintMethod
        {
            get { return m_printMethod; }
            set { m_printMethod = value; }
        }

        /// <summary>
        /// Ширина разворота
        /// </summary>
        public  double PageWidth{get{return(m_pageWidth);}set{m_pageWidth = value;}}
            /// <summary>
        /// Высота страницы
        /// </summary>
        public double PageHeight{get { return (m_pageHeight ); } set { m_pageHeight = value; } }                //――――――
        public double CoverLeftMargin{get { return (m_coverLeftMargin); } set { m_coverLeftMargin = value; } }//Выпуски
        public double CoverRightMargin{get { return (m_coverRightMargin); } set { m_coverRightMargin = value; } }//обложки
        public double CoverTopMargin{get { return (m_coverTopMargin); } set { m_coverTopMargin = value; } }//за край
        public double CoverBottomMargin{get { return (m_coverBottomMargin); } set { m_coverBottomMargin = value; } }//страницы

        //отступы фотографии от краев (правого для левой страницы, левого для правой) развернутой страницы
        public double TopMargin{get { return (m_topMargin); } set { m_topMargin = value; } }
        public double RightMargin{get { return (m_rightMargin); } set { m_rightMargin = value; } }                  //┏┓
        public double LeftMargin{get { return (m_leftMargin); } set { m_leftMargin = value; } }                     //┗┛
        public double BottomMargin{get { return (m_bottomMargin); } set { m_bottomMargin = value; } }

        public double CoverHeight{get { return (m_coverHeight); } set { m_coverHeight = value; } }
        public double PageThickness{get { return (m_pageThickness); } set { m_pageThickness = value; } }                  //толщина разворота для просчета количества листов в переплете
        public double CoverThickness{get { return (m_coverThickness); } set { m_coverThickness = value; } }

        public double MinSplineWidth{get { return (m_minSplineWidth); }            //минимальная ширина спайна
                                set { m_minSplineWidth = value; } } 

        public double CoverWidth
        {

            get { return m_coverWidth; }
            set { m_coverWidth = value; }
        }
        /// <summary>
        /// Число страниц на одном развороте печатного листа
        /// </summary>
        public int PageNumPerSheet
        {
            get { return m_pageNumPerSheet; }
            set { m_pageNumPerSheet = value; }
        }
        /// <summary>
        /// К какой стороне страницы будут сдвинуты фотографии.
        /// GutterRight - на печать подаются разделенные на левую и правую развернутые страницы. Левая IS левая развернутая страница альбома, правая - правая
        /// GutterLeft - аналогично - левая станет правой.
        /// None - не передавайте информацию о том как мы сдвинем страниц
        /// </summary>
        public GutterTypes GutterType
        {
            get { return m_gutterType; }
            set { m_gutterType = value; }
        }
        /// <summary>
        /// Путь к горячей папке
        /// </summary>
        public string HotFolder
        {
            get { return m_hotFolder;  }
            set { m_hotFolder = value; }
        }
        /// <summary>
        /// Путь к горячей папке обложки
        /// </summary>
        public string HotFolderCover
        {
            get { return m_hotFolderCover; }
            set { m_hotFolderCover = value; }
        }
        /// <summary>
        /// Путь к горячей папке задней обложки
        /// </summary>
        public string HotFolderBackCover
        {
            get { return m_hotFolderBackCover; }
            set { m_hotFolderBackCover = value; }
        }
        /// <summary>
        /// Флаг - необходимо ли пакетировать внешнюю сторону обложки в отдельный файл
        /// </summary>
        public bool SeparateBackCoverPDF
        {
            get { return m_separateBackCoverPDF; }
            set { m_separateBackCoverPDF = value; }
        }

        /// <summary>
        /// Флаг - отдельная обложка при брошюровке внакидку
        /// </summary>
        public bool SaddleStitchSeparateCover
        {
            get { return m_saddleStitchSeparateCover ; }
            set { m_saddleStitchSeparateCover = value; }
        }



        /// <summary>
        /// Печать без полей
        /// </summary> 
        public bool MarginPrint
        {
            get { return m_marginPrint; }
            set { m_marginPrint = value; }
        }

        /// <summary>
        /// Печать без полей
        /// </summary> 
        public bool CoverMarginPrint
        {
            get { return m_coverMarginPrint; }
            set { m_coverMarginPrint = value; }
        }

        #endregion
        //-------------------------------------
    }
}
