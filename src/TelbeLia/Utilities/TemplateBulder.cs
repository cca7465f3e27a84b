using System;
using System.Runtime.InteropServices;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Class to encapsulate using library to prepare images
	/// </summary>
	public class TemplateBulder
	{
        #region DLL
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h InitOrderSampleText exports
			/// </summary>		
			/// <param name="lpszOrderNumger"></param>
			/// <param name="lpszOrderComment"></param>
			/// <param name="lpszOrderImgComment"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "InitOrderSampleText", CharSet = CharSet.Unicode)]
			public static extern void DllInitOrderSampleText(string lpszOrderNumger, 
		                                                     string lpszOrderComment, 
		                                                     string lpszOrderImgComment);
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h InitPhotoLabSampleText exports
			/// </summary>		
			/// <param name="lpszLabName"></param>
			/// <param name="lpszLabEmail"></param>
			/// <param name="lpszLabPhone"></param>
			/// <param name="lpszLabFtp"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "InitPhotoLabSampleText", CharSet = CharSet.Unicode)]
			public static extern void DllInitPhotoLabSampleText(string lpszLabName, 
		                                                        string lpszLabEmail, 
		                                                        string lpszLabPhone, 
		                                                        string lpszLabFtp);
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h InitPhotographerSampleText exports
			/// </summary>		
			/// <param name="lpszPhotographerId"></param>
			/// <param name="lpszPhotographerFName"></param>
			/// <param name="lpszPhotographerLName"></param>
			/// <param name="lpszPhotographerEmail"></param>
			/// <param name="lpszPhotographerPhone"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "InitPhotographerSampleText", CharSet = CharSet.Unicode)]
			public static extern void DllInitPhotographerSampleText(string lpszPhotographerId,
		                                                            string lpszPhotographerFName,
		                                                            string lpszPhotographerLName, 
		                                                            string lpszPhotographerEmail, 
		                                                            string lpszPhotographerPhone);
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h TextCtrlInitialize exports
			/// </summary>		
			[DllImport("TemplateDll.dll", EntryPoint = "TextCtrlInitialize", CharSet = CharSet.Unicode)]
			public static extern bool DllTextCtrlInitialize();
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h TextCtrlDestroy exports
			/// </summary>		
			[DllImport("TemplateDll.dll", EntryPoint = "TextCtrlDestroy", CharSet = CharSet.Unicode)]
			public static extern bool DllTextCtrlDestroy();
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h InitTemplate exports
			/// </summary>		
			/// <param name="frameFolder"></param>
			/// <param name="packageFolder"></param>
			/// <param name="specialFolder"></param>
			/// <param name="compositeFolder"></param>
			/// <param name="effectsFolder"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "InitTemplate", CharSet = CharSet.Unicode)]
			public static extern long DllInitTemplate(string frameFolder, 
			                                          string packageFolder, 
			                                          string specialFolder, 
			                                          string compositeFolder, 
			                                          string effectsFolder);
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h InitTemplate exports
			/// </summary>		
			/// <param name="frameFolder"></param>
			/// <param name="packageFolder"></param>
			/// <param name="specialFolder"></param>
			/// <param name="compositeFolder"></param>
			/// <param name="effectsFolder"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "InitTemplate", CharSet = CharSet.Unicode)]
			public static extern long DllInitTemplate2(string frameFolder, 
				string packageFolder, 
				string specialFolder, 
				string compositeFolder, 
				string effectsFolder,
				string masksFolder, 
				string clipartsFolder, 
				string bgFolder,
				string defaultText);
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h CreateAlbumPage exports
			/// </summary>		
			/// <param name="packageHandle"></param>
			/// <param name="imageFile"></param>
			/// <param name="outputFolder"></param>
			/// <param name="templatePath"></param>
			/// <param name="dpi"></param>
			/// <param name="build_mask"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "CreateAlbumPage", CharSet = CharSet.Unicode)]
			public static extern void DllCreateAlbumPage(long packageHandle, 
			                                             string imageFile, 
			                                             string outputFolder, 
			                                             string templatePath, 
			                                             int dpi,  
			                                             int max_side, 
			                                             bool build_mask);

			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h CreateAlbumPage4 exports
			/// </summary>		
			/// <param name="templateMem"></param>
			/// <param name="size"></param>
			/// <param name="dpi"></param>
			/// <param name="build_mask"></param>
			/// <returns></returns>
			[DllImport("TemplateDll.dll", EntryPoint = "CreateAlbumPage4", CharSet = CharSet.Unicode)]
			public static extern IntPtr DllCreateAlbumPage4(long templateHandle,
                                                            string imageFile,
			                                                string templatePath,
                                                            byte[] templateMem, 
                                                            int size,  
                                                            int dpi,
                                                            int nLayoutWidht,
                                                            int nLayoutHeight,
                                                            bool build_mask,
                                                            ref int w,
                                                            ref int h);

			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h CreateAlbumPage5 exports
			/// </summary>		
			/// <param name="templateMem"></param>
			/// <param name="size"></param>
			/// <param name="dpi"></param>
			/// <param name="build_mask"></param>
			/// <returns></returns>
			[DllImport("TemplateDll.dll", EntryPoint = "CreateAlbumPage5", CharSet = CharSet.Unicode)]
			public static extern bool DllCreateAlbumPage5(long templateHandle,
				string imageFile,
				string sampleFileName,
				string outputFolder,
				byte[] templateMem, 
				int size,  
				int dpi,
				bool build_mask);

			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h ReleaseTemplate exports
			/// </summary>		
			/// <param name="packageHandle"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "ReleaseTemplate", CharSet = CharSet.Unicode)]
			public static extern void DllReleaseTemplate(long packageHandle);

			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h SetAlbumImageFolder exports
			/// </summary>		
			/// <param name="albumPageHandle"></param>
			/// <param name="picturesFolder"></param>
 			[DllImport("TemplateDll.dll", EntryPoint = "SetAlbumImageFolder", CharSet = CharSet.Unicode)]
			public static extern long DllSetAlbumImageFolder(long albumPageHandle, string picturesFolder);

			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h FullBleedSetting exports
			/// </summary>		
			/// <param name="packageHandle"></param>
			/// <param name="applyFullBleed"></param>
			/// <param name="includeInResult"></param>
			/// <param name="size"></param>
			[DllImport("TemplateDll.dll", EntryPoint = "FullBleedSetting", CharSet = CharSet.Unicode)]
			public static extern void DllFullBleedSetting(long packageHandle, 
		                                                  bool applyFullBleed,
		                                                  bool includeInResult,
		                                                  double size);
				
				
			/// <summary>
			/// DLL TemplateDll.dll -> TemplateObjs.h CheckRTFTextForPrint exports
			/// </summary>		
			/// <param name="lpszRtf"></param>
			/// <param name="dWidth"></param>
			/// <param name="dHeigth"></param>
			/// <returns></returns>
			[DllImport("TemplateDll.dll", EntryPoint = "CheckRTFTextForPrint", CharSet = CharSet.Unicode)]
			public static extern int DllCheckRTFTextForPrint(string lpszRtf, 
			                                                 double dWidth, 
			                                                 double dHeigth);
		#endregion
	}
}
