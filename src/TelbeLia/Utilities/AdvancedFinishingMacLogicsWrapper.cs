/*
 * Holds an album order reference and prepares the static FinishingEngine. Init sets the engine's
 * currency symbol from configuration, then loads the finishing file from the configured common
 * folder.
 */
namespace TelbeLia.Utilities
{
    using System.Collections.Generic;

    using CrossPlatform;
    using TelbeLia.FinishingLogics;
    using ObdeVan;
    using TelbeLia.OrderingAddedFeatures;
    using TelbeLia.Objects;
    using Finishing = TelbeLia.FinishingLogics.Finishing;

    public class AdvancedFinishingMacLogicsWrapper
    {
        private string m_finishingFilePath = string.Empty;
        private List<Finishing> m_finishings = null;
        private AlbumOrderData m_albumOrderData = null;
        private bool m_finishingWasChanged = false;

        public AlbumOrderData AlbumOrderData
        {
            get { return m_albumOrderData; }
            set { m_albumOrderData = value; }
        }

        public void Init()
        {
            FinishingEngine.CurrencySymbol = global::ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency;
            // The path is kept in m_finishingFilePath after loading. Path.Combine throws if
            // CommonFolder is null.
            m_finishingFilePath = System.IO.Path.Combine(global::ObdeVan.ObdeVan.Config.CommonData.ConfigData.CommonFolder, FinishingEngine.FinishingFileName);
            FinishingEngine.Load(m_finishingFilePath);
        }
    }
}
