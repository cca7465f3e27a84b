using System.Collections;
using System.Drawing.Design;

namespace TelbeLia.Objects
{
	/// <summary>
	/// định nnghĩa bộ mẫu thiết kế in album
	/// </summary>
	public class TemplateSetData
	{
		/// <summary>
		/// triển khai định nghĩa một trang của bộ template
		/// </summary>
		public class Page
		{
			protected AlbumPageType  m_pageType;
			protected string         m_name;
			protected long           m_landscapeCount;
			protected long           m_portraitCount;

			protected double         m_sizeX = 0;
			protected double         m_sizeY = 0;

			//Khởi tạo page
			public Page()
			{
				Clean();
			}

			public Page(Page p)
			{
				Clean();

				Name = p.Name;
				PageType = p.PageType;
				PortraitCount = p.PortraitCount;
				LandscapeCount = p.LandscapeCount;
				SizeX = p.SizeX;
				SizeY = p.SizeY;
			}


			/// <summary>
			/// class clean up content to default value
			/// </summary>
			public void Clean()
			{
				m_name               = "";
				m_pageType           = AlbumPageType.Middle;
				m_landscapeCount     = 0;
				m_portraitCount      = 0;
			}

			/// <summary>
			/// loại từng trang của album (trang đầu, ở đầu mỗi section, trang cuối)
			/// </summary>
			public AlbumPageType PageType
			{
				get{return m_pageType;}
				set{m_pageType = value;}
			}

			public string Name
			{
				get{return m_name;}
				set{m_name = value;}
			}

			public long LandscapeCount
			{
				get{return m_landscapeCount;}
				set{m_landscapeCount = value;}
			}

			public long PortraitCount
			{
				get{return m_portraitCount;}
				set{m_portraitCount = value;}
			}

			public double SizeX
			{
				get{return m_sizeX;}
				set{m_sizeX = value;}
			}

			public double SizeY
			{
				get{return m_sizeY;}
				set{m_sizeY = value;}
			}

		} //class Page


		protected string             m_name;
		protected double             m_sizeX;
		protected double             m_sizeY;
		protected BindingMethodTypes m_bindingMethod;
		protected ArrayList          m_pages;

		//created default
		public TemplateSetData()
		{
			Clean();
		}

		//created copy
		public TemplateSetData(TemplateSetData data)
		{
			m_name = data.m_name;
			m_sizeX = data.m_sizeX;
			m_sizeY = data.m_sizeY;
			m_bindingMethod = data.m_bindingMethod;
			Pages = new ArrayList();
			for (int i=0; i<data.m_pages.Count; i++)
			{
				Page page = (Page)data.m_pages[i];
				Pages.Add(new Page(page));
			}
		}

		/// <summary>
		/// class clean up content to default value
		/// </summary>
		public void Clean()
		{
			m_name            = "";
			m_sizeX           = 0;
			m_sizeY           = 0;
			m_bindingMethod   = BindingMethodTypes.Spread;
			m_pages           = new ArrayList();
		}

		//---------------- PROPERTIES -----------------
		/// <summary>
		/// tên của template
		/// </summary>
		public string Name {get{return m_name;} set{m_name = value;}}

		/// <summary>
		/// size X của template
		/// </summary>
		public double SizeX {get{return m_sizeX;} set{m_sizeX = value;}}

		/// <summary>
		/// size Y của template
		/// </summary>
		public double SizeY {get{return m_sizeY;} set{m_sizeY = value;}}

		/// <summary>
		/// Kiểu đóng gáy của template
		/// </summary>
		public BindingMethodTypes BindingMethod {get{return m_bindingMethod;} set{m_bindingMethod = value;}}

		/// <summary>
		/// tất cả các trang của album
		/// </summary>
		public ArrayList Pages
		{
			get{return m_pages;}
			set{m_pages = value;}
		}

		//------------- END PROPERTIES ----------------

	}//class TemplateSetData
}//namespace TelbeLia.Objects
