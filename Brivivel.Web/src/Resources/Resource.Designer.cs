namespace Brivivel.Web.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brivivel.Web.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Common_AdminPunish {
            get {
                return ResourceManager.GetString("Common_AdminPunish", resourceCulture);
            }
        }
        
        public static string Common_AdminReward {
            get {
                return ResourceManager.GetString("Common_AdminReward", resourceCulture);
            }
        }
        
        public static string Common_AnonymousTrueName {
            get {
                return ResourceManager.GetString("Common_AnonymousTrueName", resourceCulture);
            }
        }
        
        public static string Common_BeforeYesterday {
            get {
                return ResourceManager.GetString("Common_BeforeYesterday", resourceCulture);
            }
        }
        
        public static string Common_DateTimeWhenZero {
            get {
                return ResourceManager.GetString("Common_DateTimeWhenZero", resourceCulture);
            }
        }
        
        public static string Common_DefaultDateFormat {
            get {
                return ResourceManager.GetString("Common_DefaultDateFormat", resourceCulture);
            }
        }
        
        public static string Common_DefaultTimeFormat {
            get {
                return ResourceManager.GetString("Common_DefaultTimeFormat", resourceCulture);
            }
        }
        
        public static string Common_Now {
            get {
                return ResourceManager.GetString("Common_Now", resourceCulture);
            }
        }
        
        public static string Common_Pattern_CNMonthDay {
            get {
                return ResourceManager.GetString("Common_Pattern_CNMonthDay", resourceCulture);
            }
        }
        
        public static string Common_Pattern_DayAgo {
            get {
                return ResourceManager.GetString("Common_Pattern_DayAgo", resourceCulture);
            }
        }
        
        public static string Common_Pattern_HoursAgo {
            get {
                return ResourceManager.GetString("Common_Pattern_HoursAgo", resourceCulture);
            }
        }
        
        public static string Common_Pattern_MinutelAgo {
            get {
                return ResourceManager.GetString("Common_Pattern_MinutelAgo", resourceCulture);
            }
        }
        
        public static string Common_Pattern_SecondsAgo {
            get {
                return ResourceManager.GetString("Common_Pattern_SecondsAgo", resourceCulture);
            }
        }
        
        public static string Common_PointTrade {
            get {
                return ResourceManager.GetString("Common_PointTrade", resourceCulture);
            }
        }
        
        public static string Common_PunishUser {
            get {
                return ResourceManager.GetString("Common_PunishUser", resourceCulture);
            }
        }
        
        public static string Common_RewardUser {
            get {
                return ResourceManager.GetString("Common_RewardUser", resourceCulture);
            }
        }
        
        public static string Common_TransactionTax {
            get {
                return ResourceManager.GetString("Common_TransactionTax", resourceCulture);
            }
        }
        
        public static string Common_YesterdayAt {
            get {
                return ResourceManager.GetString("Common_YesterdayAt", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_Create {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_Create", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_CreateComment {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_CreateComment", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_Delete {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_Delete", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_DeleteComment {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_DeleteComment", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_Oppose {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_Oppose", resourceCulture);
            }
        }
        
        public static string PointRecord_Pattern_Support {
            get {
                return ResourceManager.GetString("PointRecord_Pattern_Support", resourceCulture);
            }
        }
        
        public static string Validate_UserNameIsDisallowed {
            get {
                return ResourceManager.GetString("Validate_UserNameIsDisallowed", resourceCulture);
            }
        }
        
        public static string Validate_UserNameIsExisting {
            get {
                return ResourceManager.GetString("Validate_UserNameIsExisting", resourceCulture);
            }
        }
        
        public static string Validate_UserNameRegex {
            get {
                return ResourceManager.GetString("Validate_UserNameRegex", resourceCulture);
            }
        }
        
        public static string Validate_UserNameRequired {
            get {
                return ResourceManager.GetString("Validate_UserNameRequired", resourceCulture);
            }
        }
        
        public static string Validate_UserNameTooLong {
            get {
                return ResourceManager.GetString("Validate_UserNameTooLong", resourceCulture);
            }
        }
        
        public static string Validate_UserNameTooShort {
            get {
                return ResourceManager.GetString("Validate_UserNameTooShort", resourceCulture);
            }
        }
    }
}
