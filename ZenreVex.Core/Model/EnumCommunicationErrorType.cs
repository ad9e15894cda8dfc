namespace ZenreVex.Core.Model
{
    /// <summary>
    /// Serial port failures; the two timeouts mark the device or port as unreachable.
    /// </summary>
    public enum EnumCommunicationErrorType
    {
        /// <summary>
        /// Open 但端口号不存在。
        /// </summary>
        ComPortNotExist,         
        /// <summary>
        /// Open 但端口被其他进程占用，被其他进程或被独占。
        /// </summary>
        ComCannotOpen,         
        /// <summary>
        /// 端口已打开。
        /// </summary>
        ComAlreadyOpen,
        /// <summary>
        /// 串口读取超时，判断为设备无响应
        /// </summary>
        ComReadTimeout,
        /// <summary>
        /// 串口入队超时，判断未能入队，串口不可达
        /// </summary>
        ComWriteTimeout,
    }
}
