/*
 * Abstract base for synchronised records that adds only the DeleteState flag to Base.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 同步基础类
    /// </summary>
    [Serializable]
	public abstract class SyncBase : Base
    {
		/// <summary>
		/// Protected, so only subclasses construct it.
		/// </summary>
		protected SyncBase()
		{		
		}			
		
        /// <summary>
        /// 是否中已经删除状态
        /// </summary>			
		public virtual bool DeleteState { get; set; }

	}
}
