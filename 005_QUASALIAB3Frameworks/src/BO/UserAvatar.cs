/*
 * Holds a user's avatar as an optional attachment Guid, excluded from united configuration.
 */
using QUASALIA.B3Frameworks.Attributes;
using System;

namespace QUASALIA.B3Frameworks.BO
{
    [UnitedConfigIgnored]
    public class UserAvatar : UserProfileBase
    {
        /// <summary>
        /// 头像
        /// </summary>
        public Guid? Attachment_ID { get; set; }
    }
}
