namespace PcNcCommClient
{
    /// <summary>
    /// EWI numbers of the critical errors raised while the client connects to the kernel.
    /// </summary>
    public static class CriticalErrors
    {
        public const int GettingNcVersionFailed = 12;
        public const int GettingNcStartTimeFailed = 13;
        public const int LoadingToolsFailed = 14;
        public const int LoadingToolContainersFailed = 15;
        public const int LoadingParametersFailed = 16;
        public const int LoadingXmlDataFailed = 17;
        public const int GettingChannelsCountFailed = 18;
        public const int NoChannels = 19;
        public const int ChannelInitFailed = 20;
        public const int GettingAxesCountFailed = 21;
        public const int NoAxes = 22;
        public const int AxisInitFailed = 23;
        public const int LoadingPanelDataFailed = 24;
    }
}
