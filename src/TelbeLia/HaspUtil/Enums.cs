#if !FreeMiniLab && !OrderSDK	
using Aladdin.HASP;
#endif

namespace TelbeLia.HaspUtil
{
    public enum ProgramModule
    {
        GreenScreenModule,
        OrderMakerModule,
        MultipleMachinesModule,
        PackageModule,
        SpecialModule,
        ServerModule,
        ClientModule,
        SegmentModule,
        AlbumMakerModule,
        Customization,
        WebPhotoSharing,
        OrderSKD,
        Facebook
    }

	public enum ProgramVersion
	{
		Unknown,
		Full,
		Light,
		ExecutionStation
	}

	public enum Error
	{
		ReadVersion = 130001,
		ReadExecutionNumber = 130002,
		ReadDateLastExecution = 1301001,
		ReadDateEnd = 1301002,
		ReadDateInstall = 1301003,
		ReadDateControl = 1301004,
		ReadWarrantyPeriod = 1302001,
		ReadAddOnModules = 1303001,
		InstallDateLessControlDate = 1401001,
		InstallDateMoreEndDate = 1401002,
		InstallDateMoreLastDate = 1401003,
		InstallDateMoreNow = 1401004,
		LastDateLessControlDate = 1402001,
		LastDateMoreEndDate = 1402002,
		LastDateMoreNow = 1402004
	}
}
