/*
 * Wraps a native dongle library. The constructor opens a dongle handle and verifies a password,
 * the public methods pass that handle to native entry points, and Dispose closes it. Each native
 * call returns a status code, and HandleReturn turns any non-zero code into a GrandDogException,
 * so callers see failures as exceptions rather than codes. The file methods work in the directory
 * named by RootDirID and start at position 0. GrandDogException keeps the raw code and builds its
 * message from a fixed table of known codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Quasalia.MainSystem.License
{
    #region 公共方法

    class GrandDog : IDisposable
    {
        /// <summary>
        /// Opens a dongle for the given flag and product name and returns its handle through the
        /// out parameter. The constructor keeps that handle for every later call.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_OpenDog"), SuppressUnmanagedCodeSecurity]
        private static extern uint rc_OpenDog(uint ulFlag, string pszProductName, out uint pDogHandle);

        /// <summary>
        /// The native library that every DllImport in this class binds to.
        /// </summary>
        private const string DogDll = "RCGrandDogW32.dll";
        /// <summary>
        /// Directory ID passed by every file wrapper, so CreateFile, DeleteFile, WriteFile and
        /// ReadFile all work in this one directory.
        /// </summary>
        private const ushort RootDirID = 0x3F00;

        /// <summary>
        /// Set once by rc_OpenDog in the constructor and passed to every wrapper until Dispose
        /// closes it.
        /// </summary>
        private readonly uint mHandle;

        /// <summary>
        /// Returns the product's current number through the out parameter; GetNo forwards to it.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_GetProductCurrentNo"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_GetProductCurrentNo(
             uint DogHandle
            , out uint pulProductCurrentNo
        );

        /// <summary>
        /// Backs Check; the status it returns decides whether Check throws.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_CheckDog"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_CheckDog(
            uint DogHandle
        );

        [DllImport(DogDll, EntryPoint = "rc_CloseDog"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_CloseDog(
            uint DogHandle
        );

        /// <summary>
        /// Verifies a password of the given type and reports a byte through pbDegree, which the
        /// constructor receives into nPinRemain.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_VerifyPassword"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_VerifyPassword(
             uint DogHandle
            , byte bPasswordType
            , string szPassword
            , out byte pbDegree
        );

        /// <summary>
        /// Sets a new password; ChangePassword passes type 2, the same type the constructor
        /// verifies.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_ChangePassword"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_ChangePassword(
             uint DogHandle
            , byte bPasswordType
            , string szPassword
        );

        [DllImport(DogDll, EntryPoint = "rc_GetRandom"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_GetRandom(
             uint DogHandle
            , out byte[] pucOut
            , uint ulInLen
        );

        /// <summary>
        /// Takes a directory ID, a file ID, a file type and a size in bytes; CreateFile always
        /// passes RootDirID and type 1.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_CreateFile"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_CreateFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
            , byte bFiletype
            , uint ulFileSize//IN BYTE
        );

        /// <summary>
        /// DeleteFile calls this and then rc_DefragFileSystem on the same directory.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_DeleteFile")]
        [SuppressUnmanagedCodeSecurity]
        static extern uint rc_DeleteFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
        );

        [DllImport(DogDll, EntryPoint = "rc_CreateDir"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_CreateDir(
             uint DogHandle
            , ushort usDirID
            , uint ulDirSize //IN BYTE
        );

        [DllImport(DogDll, EntryPoint = "rc_DeleteDir"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_DeleteDir(
             uint DogHandle
            , ushort usDirID
        );

        [DllImport(DogDll, EntryPoint = "rc_DefragFileSystem"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_DefragFileSystem(
             uint DogHandle
            , ushort usDirID
        );

        [DllImport(DogDll, EntryPoint = "rc_ExecuteFile"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_ExecuteFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
            , byte[] pucIn
            , uint ulInlen
            , out byte[] pucOut
            , ref uint pulOutlen
        );

        /// <summary>
        /// Reads ulLen bytes from position ulPos into pucOut, a buffer the caller allocates before
        /// the call.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_ReadFile"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_ReadFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
            , uint ulPos
            , uint ulLen
            , byte[] pucOut
        );

        /// <summary>
        /// Writes ulLen bytes from pucIn starting at position ulPos.
        /// </summary>
        [DllImport(DogDll, EntryPoint = "rc_WriteFile"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_WriteFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
            , uint ulPos
            , uint ulLen
            , byte[] pucIn
        );

        [DllImport(DogDll, EntryPoint = "rc_VisitLicenseFile"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_VisitLicenseFile(
             uint DogHandle
            , ushort usDirID
            , ushort usFileID
            , uint ulReserved
        );

        [DllImport(DogDll, EntryPoint = "rc_GetUpgradeRequestString"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_GetUpgradeRequestString(
             uint DogHandle
            , ref byte[] pucBuf
            , ref uint pulLen
        );

        [DllImport(DogDll, EntryPoint = "rc_Upgrade"), SuppressUnmanagedCodeSecurity]
        static extern uint rc_Upgrade(
             uint DogHandle
            , byte[] pucUpgrade
            , uint ulLen
        );

        /// <summary>
        /// Zero is success. Any other value becomes a GrandDogException carrying the code, so a
        /// wrapper stops before returning data from a failed call.
        /// </summary>
        private static void HandleReturn(uint retval)
        {
            if (retval != 0)
                throw new GrandDogException(retval);
        }

        /// <summary>
        /// 打开狗并进行操作
        /// </summary>
        /// <param name="pwd">加密狗超级用户密码</param>
        public GrandDog(string pwd)
        {
            // If no dongle opens, this throws before the try block, so there is no handle to
            // close.
            HandleReturn(rc_OpenDog((uint)(1 << 2), "GrandDog", out mHandle));
            // Once the handle is open, a failed password check must close it here. A constructor
            // that throws returns no object for the caller to dispose.
            try
            {
                byte nPinRemain;
                HandleReturn(rc_VerifyPassword(mHandle, (byte)2, pwd, out nPinRemain));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // A non-zero close status still goes through HandleReturn, so Dispose itself can throw
            // a GrandDogException.
            HandleReturn(rc_CloseDog(mHandle));
        }

        public uint GetNo()
        {
            uint retval;
            HandleReturn(rc_GetProductCurrentNo(mHandle, out retval));
            return retval;
        }

        /// <summary>
        /// 检查硬件狗
        /// </summary>
        public void Check()
        {
            HandleReturn(rc_CheckDog(mHandle));
        }

        public void CreateFile(ushort fid, uint len)
        {
            HandleReturn(rc_CreateFile(mHandle, RootDirID, fid, (byte)1, len));
        }

        public void DeleteFile(ushort fid)
        {
            HandleReturn(rc_DeleteFile(mHandle, RootDirID, fid));
            // Every delete is followed by a defragment of the same directory. Each deletion
            // therefore costs two native calls, and either can throw.
            HandleReturn(rc_DefragFileSystem(mHandle, RootDirID));
        }

        public void WriteFile(ushort fid, byte[] buf)
        {
            // Writes the whole buffer starting at position 0 of the file, so it covers the file's
            // first buf.Length bytes.
            HandleReturn(rc_WriteFile(mHandle, RootDirID, fid, 0, (uint)buf.Length, buf));
        }

        public byte[] ReadFile(ushort fid, int len)
        {
            // The caller chooses the length; a new buffer of exactly len bytes is filled from
            // position 0.
            var buf = new byte[len];
            HandleReturn(rc_ReadFile(mHandle, RootDirID, fid, 0, (uint)len, buf));
            return buf;
        }

        public void ChangePassword(string pwd)
        {
            HandleReturn(rc_ChangePassword(mHandle, 2, pwd));
        }

        #endregion
    }

    #region 异常
    /// <summary>
    /// Thrown by HandleReturn for each non-zero status. The message comes from TranslateError and
    /// ErrorNo keeps the raw code.
    /// </summary>
    sealed class GrandDogException : Exception
    {
        private readonly uint mErrorNo;

        public GrandDogException(uint no)
            : base(TranslateError(no))
        {
            mErrorNo = no;
        }

        public uint ErrorNo
        {
            get { return mErrorNo; }
        }

        /// <summary>
        /// Maps a status code to a fixed Chinese message. Some codes share text: 0x80000003 and
        /// 0x80070057 give the same parameter-error message, and 0xA8160007 and 0xA8160012 give the
        /// same external-authentication message. ErrorNo is the way to tell them apart.
        /// </summary>
        private static string TranslateError(uint no)
        {
            string msg;
            switch (no)
            {
                //true Windows return code

                case 0x80000002: msg   = "加密狗错误：没有足够的内存"; break;
                case 0x80000003: msg  = "加密狗错误：参数错"; break;
                case 0x80004003: msg  = "加密狗错误：无效的指针"; break;
                case 0x80004004: msg  = "加密狗错误：操作异常终止"; break;
                case 0x80004005: msg  = "加密狗错误：未指定的错误"; break;
                case 0x8000FFFF: msg  = "加密狗错误：灾难性故障"; break;
                case 0x80028016: msg  = "加密狗错误：缓冲区过小"; break;
                case 0x80070005: msg  = "加密狗错误：访问拒绝"; break;
                case 0x80070006: msg  = "加密狗错误：无效的句柄"; break;
                case 0x80070057: msg  = "加密狗错误：参数错"; break;

                //manufacturer return code

                case 0xA8160001: msg  = "加密狗错误：没有发现驱动，或者驱动安装不正确"; break;
                case 0xA8160002: msg  = "加密狗错误：没有发现相应系列号的硬件狗"; break;
                case 0xA8160003: msg  = "加密狗错误：没有发现相应产品名的硬件狗"; break;
                case 0xA8160004: msg  = "加密狗错误：没有发现下一只硬件狗"; break;
                case 0xA8160005: msg  = "加密狗错误：没有发现核心动态库"; break;
                case 0xA8160006: msg  = "加密狗错误：没有通过内部认证"; break;
                case 0xA8160007: msg  = "加密狗错误：没有通过外部认证"; break;
                case 0xA8160008: msg  = "加密狗错误：许可证文件无效"; break;
                case 0xA8160009: msg  = "加密狗错误：没有发现相应的文件(或文件夹)"; break;
                case 0xA816000A: msg  = "加密狗错误：此文件(或文件夹)已经存在，不能够创建"; break;
                case 0xA816000B: msg  = "加密狗错误：超时错误，没有发现服务"; break;
                case 0xA816000C: msg  = "加密狗错误：校验密码失败"; break;
                case 0xA816000D: msg  = "加密狗错误：密码已经被锁定"; break;
                case 0xA816000E: msg  = "加密狗错误：没有发现服务"; break;
                case 0xA816000F: msg  = "加密狗错误：硬件狗ID不匹配"; break;
                case 0xA8160010: msg  = "加密狗错误：剩余可用空间不够，不能够创建文件(或文件夹)"; break;
                case 0xA8160011: msg  = "加密狗错误：剩余空间不够，不能够创建文件(或文件夹)"; break;
                case 0xA8160012: msg  = "加密狗错误：没有通过外部认证"; break;
                case 0xA8160013: msg  = "加密狗错误：无效的命令"; break;
                case 0xA8160014: msg  = "加密狗错误：不支持的功能"; break;
                case 0xA8160015: msg  = "加密狗错误：没有打开第一只狗，就打开下一只狗"; break;
                case 0xA8160016: msg  = "加密狗错误：缓存区不够"; break;
                case 0xA8160017: msg  = "加密狗错误：密码没有校验"; break;
                case 0xA8160018: msg  = "加密狗错误：狗句柄无效,可能相应的宏狗已被拔掉"; break;
                case 0xA8160019: msg  = "加密狗错误：加密标志错误，此程序已经被破解"; break;
                case 0xA816001A: msg  = "加密狗错误：许可证的使用次数为0，许可证已失效"; break;
                case 0xA816001B: msg  = "加密狗错误：已达到许可证的累计运行时间，许可证已失效"; break;
                case 0xA816001C: msg  = "加密狗错误：许可证时间不在有效期内，许可证已失效"; break;
                case 0xA816001D: msg  = "加密狗错误：系统时间被篡改，许可证已失效"; break;
                case 0xA816001E: msg  = "加密狗错误：创建检查许可证文件的线程失败"; break;
                case 0xA8161001: msg  = "加密狗错误：系列号和外壳的系列号不一致"; break;

                case 0xA8163000: msg  = "加密狗错误：无效的数据长度"; break;
                case 0xA8163001: msg  = "加密狗错误：查狗失败"; break;
                case 0xA8163002: msg  = "加密狗错误：无效的文件类型"; break;
                case 0xA8163003: msg  = "加密狗错误：获取设备句柄失败"; break;
                case 0xA8163004: msg  = "加密狗错误：主机ID错误"; break;
                case 0xA8163005: msg  = "加密狗错误：硬盘ID错误"; break;
                case 0xA8163006: msg  = "加密狗错误：进程ID错误"; break;
                case 0xA8163007: msg  = "加密狗错误：硬件狗ID错误"; break;
                case 0xA8163008: msg  = "加密狗错误：删除硬件狗消息错误"; break;
                case 0xA8163009: msg  = "加密狗错误：关闭硬件狗错误"; break;
                case 0xA816300A: msg  = "加密狗错误：无效的密钥类型"; break;
                case 0xA816300B: msg  = "加密狗错误：缓冲区长度错误"; break;
                case 0xA816300C: msg  = "加密狗错误：黑客软件错误"; break;
                case 0xA816300D: msg  = "加密狗错误：代理商ID不匹配"; break;
                case 0xA816300E: msg  = "加密狗错误：没有发现下一只相应系列号匹配的硬件狗"; break;
                case 0xA816300F: msg  = "加密狗错误：没有发现下一只相应产品名匹配的硬件狗"; break;
                case 0xA8163010: msg  = "加密狗错误：升级串格式错误"; break;
                case 0xA8163011: msg  = "加密狗错误：number.dog文件格式错误"; break;
                case 0xA8163012: msg  = "加密狗错误：makedog.ini文件格式错误"; break;


                case 0xA8162001: msg  = "加密狗错误：获取系统功能错误"; break;
                case 0xA8162002: msg  = "加密狗错误：加载系统库时错误"; break;
                case 0xA8162003: msg  = "加密狗错误：没有发现对应系列号和产品名称的宏狗硬件"; break;
                case 0xA8162004: msg  = "加密狗错误：更新驱动错误"; break;
                case 0xA8162005: msg  = "加密狗错误：操作系统不支持"; break;
                case 0xA8162006: msg  = "加密狗错误：没有并口，或者并口被禁用"; break;
                case 0xA8162007: msg  = "加密狗错误：删除驱动文件失败"; break;
                case 0xA8162008: msg  = "加密狗错误：打开驱动服务失败"; break;
                case 0xA8162009: msg  = "加密狗错误：启动驱动服务失败"; break;
                case 0xA816200A: msg  = "加密狗错误：拷贝驱动文件失败"; break;
                case 0xA816200B: msg  = "加密狗错误：访问注册表失败"; break;
                case 0xA816200C: msg  = "加密狗错误：当前用户没有管理员权限"; break;
                case 0xA816200E: msg  = "加密狗错误：设备没有响应"; break;
                case 0xA816200F: msg  = "加密狗错误：用户数已满"; break;

                case 0xA8162010: msg  = "加密狗错误：未知错误"; break;
                case 0xA8162011: msg  = "加密狗错误：从硬件狗接收数据错误"; break;
                case 0xA8162012: msg  = "加密狗错误：发送数据给硬件狗错误"; break;
                case 0xA8162013: msg  = "加密狗错误：运行算法文件失败"; break;

                // Codes not in the table are shown in uppercase hex with no prefix, so 0x1234 ends
                // the message with 1234.
                default: msg = "未知的加密狗错误:" + no.ToString("X"); break;
            }
            return msg;
        }
    }
    #endregion
}
