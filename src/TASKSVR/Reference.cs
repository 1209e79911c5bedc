namespace TaskSvr.TASKSVR {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TaskClient : System.ServiceModel.ClientBase<TaskSvr.TASKSVR.ITask>, TaskSvr.TASKSVR.ITask {
        public TaskClient() {
        }
        public TaskClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public TaskClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public TaskClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public TaskClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        public byte[] GetLogin(string UID, string PWD, string ApkVersion, string f1, string GrpCode) {
            return base.Channel.GetLogin(UID, PWD, ApkVersion, f1, GrpCode);
        }

        public byte[] GetLogin_Switch(string UID, string ApkVersion, string f1, string GrpCode) {
            return base.Channel.GetLogin_Switch(UID, ApkVersion, f1, GrpCode);
        }

        public System.Threading.Tasks.Task<byte[]> GetLoginAsync(string UID, string PWD, string ApkVersion, string f1, string GrpCode) {
            return base.Channel.GetLoginAsync(UID, PWD, ApkVersion, f1, GrpCode);
        }
        
        public byte[] GetGroupCode(string MobNO, string f1) {
            return base.Channel.GetGroupCode(MobNO, f1);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetGroupCodeAsync(string MobNO, string f1) {
            return base.Channel.GetGroupCodeAsync(MobNO, f1);
        }
        
        public byte[] GetDirectLogin(string DeviceID, string GrpCode) {
            return base.Channel.GetDirectLogin(DeviceID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetDirectLoginAsync(string DeviceID, string GrpCode) {
            return base.Channel.GetDirectLoginAsync(DeviceID, GrpCode);
        }
        
        public byte[] Register(string UserID, string Mobileno, string DeviceID, string GrpCode) {
            return base.Channel.Register(UserID, Mobileno, DeviceID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> RegisterAsync(string UserID, string Mobileno, string DeviceID, string GrpCode) {
            return base.Channel.RegisterAsync(UserID, Mobileno, DeviceID, GrpCode);
        }
        
        public byte[] LastLogin(string Sno, string deviceid, string GrpCode) {
            return base.Channel.LastLogin(Sno, deviceid, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> LastLoginAsync(string Sno, string deviceid, string GrpCode) {
            return base.Channel.LastLoginAsync(Sno, deviceid, GrpCode);
        }

        public byte[] LastLoginNew(string Sno, string deviceid, string ostype, string GrpCode) {
            return base.Channel.LastLoginNew(Sno, deviceid, ostype, GrpCode);
        }

        public System.Threading.Tasks.Task<byte[]> LastLoginNewAsync(string Sno, string deviceid, string ostype, string GrpCode) {
            return base.Channel.LastLoginNewAsync(Sno, deviceid, ostype, GrpCode);
        }

        public byte[] GetNotificationLog(string USno, string GrpCode) {
            return base.Channel.GetNotificationLog(USno, GrpCode);
        }

        public System.Threading.Tasks.Task<byte[]> GetNotificationLogAsync(string USno, string GrpCode) {
            return base.Channel.GetNotificationLogAsync(USno, GrpCode);
        } 
        
        public byte[] GetLogout(string UID, string GrpCode) {
            return base.Channel.GetLogout(UID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetLogoutAsync(string UID, string GrpCode) {
            return base.Channel.GetLogoutAsync(UID, GrpCode);
        }
        
        public byte[] ChangePWD(string Ucode, string OldEncryptedPwd, string Newpwd, string GrpCode) {
            return base.Channel.ChangePWD(Ucode, OldEncryptedPwd, Newpwd, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ChangePWDAsync(string Ucode, string OldEncryptedPwd, string Newpwd, string GrpCode) {
            return base.Channel.ChangePWDAsync(Ucode, OldEncryptedPwd, Newpwd, GrpCode);
        }
        
        public byte[] ResetPWD(string Ucode, string Newpwd, string GrpCode) {
            return base.Channel.ResetPWD(Ucode, Newpwd, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ResetPWDAsync(string Ucode, string Newpwd, string GrpCode) {
            return base.Channel.ResetPWDAsync(Ucode, Newpwd, GrpCode);
        }
        
        public byte[] GetOTPMobNo(string value1, string GrpCode) {
            return base.Channel.GetOTPMobNo(value1, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetOTPMobNoAsync(string value1, string GrpCode) {
            return base.Channel.GetOTPMobNoAsync(value1, GrpCode);
        }
        
        public byte[] GetDeviceID(string StrDeviceID, string GrpCode) {
            return base.Channel.GetDeviceID(StrDeviceID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetDeviceIDAsync(string StrDeviceID, string GrpCode) {
            return base.Channel.GetDeviceIDAsync(StrDeviceID, GrpCode);
        }
        
        public byte[] ForgotPWD(string UID, string GrpCode) {
            return base.Channel.ForgotPWD(UID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ForgotPWDAsync(string UID, string GrpCode) {
            return base.Channel.ForgotPWDAsync(UID, GrpCode);
        }
        
        public byte[] SendPWD(string UID, int OTP, string GrpCode) {
            return base.Channel.SendPWD(UID, OTP, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> SendPWDAsync(string UID, int OTP, string GrpCode) {
            return base.Channel.SendPWDAsync(UID, OTP, GrpCode);
        }
        
        public byte[] GetData(string Where, string GrpCode) {
            return base.Channel.GetData(Where, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetDataAsync(string Where, string GrpCode) {
            return base.Channel.GetDataAsync(Where, GrpCode);
        }
        
        public byte[] GetUsers(string Where, string GrpCode) {
            return base.Channel.GetUsers(Where, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetUsersAsync(string Where, string GrpCode) {
            return base.Channel.GetUsersAsync(Where, GrpCode);
        }
        
        public byte[] GetHistoryRemarks(string Usersno, string Tasksno, string GrpCode) {
            return base.Channel.GetHistoryRemarks(Usersno, Tasksno, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetHistoryRemarksAsync(string Usersno, string Tasksno, string GrpCode) {
            return base.Channel.GetHistoryRemarksAsync(Usersno, Tasksno, GrpCode);
        }
        
        public byte[] TaskSendNotification(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode) {
            return base.Channel.TaskSendNotification(UserSno, Tittle, Messages, Whatsapp, Notification, SMS, FromUserSno, bytes, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> TaskSendNotificationAsync(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode) {
            return base.Channel.TaskSendNotificationAsync(UserSno, Tittle, Messages, Whatsapp, Notification, SMS, FromUserSno, bytes, GrpCode);
        }
        
        public byte[] GetMoveListout(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode) {
            return base.Channel.GetMoveListout(USno, TasksnoList, TasksnoFlag, FrmDate, ToDate, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetMoveListoutAsync(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode) {
            return base.Channel.GetMoveListoutAsync(USno, TasksnoList, TasksnoFlag, FrmDate, ToDate, GrpCode);
        }
        
        public byte[] InsertTaskNew_V(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskNew_V(MUSno, MAssignDate, MTaskDate, MTaskSub, MTask, MReminderType, MReminderDate, DTUsersno, DTargetDate, DRemarks, DeviceID, bytes, USubSno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskNew_VAsync(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskNew_VAsync(MUSno, MAssignDate, MTaskDate, MTaskSub, MTask, MReminderType, MReminderDate, DTUsersno, DTargetDate, DRemarks, DeviceID, bytes, USubSno, TaskVersion, GrpCode);
        }
        
        public byte[] UpdateTaskNew_V(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateTaskNew_V(TaskNo, MUSno, MAssignDate, MTaskDate, MTaskSub, MTask, MReminderType, MReminderDate, Updatedata, bytes, USubSno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> UpdateTaskNew_VAsync(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateTaskNew_VAsync(TaskNo, MUSno, MAssignDate, MTaskDate, MTaskSub, MTask, MReminderType, MReminderDate, Updatedata, bytes, USubSno, TaskVersion, GrpCode);
        }
        
        public byte[] UpdateTaskNew_Quick(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateTaskNew_Quick(TaskNo, TDSno, TaskUSno, TrgetDate, Remarks, Sts, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> UpdateTaskNew_QuickAsync(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateTaskNew_QuickAsync(TaskNo, TDSno, TaskUSno, TrgetDate, Remarks, Sts, TaskVersion, GrpCode);
        }
        
        public byte[] ViewTaskshortTabNew_V(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskshortTabNew_V(Ass_FDate, Ass_TDate, Tar_FDate, Tar_TDate, Status, UserSno, History, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewTaskshortTabNew_VAsync(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskshortTabNew_VAsync(Ass_FDate, Ass_TDate, Tar_FDate, Tar_TDate, Status, UserSno, History, TaskVersion, GrpCode);
        }
        
        public byte[] ViewTaskshortTabNew_Version1(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskshortTabNew_Version1(Ass_FDate, Ass_TDate, Tar_FDate, Tar_TDate, Status, UserSno, History, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewTaskshortTabNew_Version1Async(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskshortTabNew_Version1Async(Ass_FDate, Ass_TDate, Tar_FDate, Tar_TDate, Status, UserSno, History, TaskVersion, GrpCode);
        }

        public byte[] ViewTaskToday(string Status, int UserSno, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskToday(Status, UserSno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewTaskTodayAsync(string Status, int UserSno, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskTodayAsync(Status, UserSno, TaskVersion, GrpCode);
        }

        public byte[] ViewTaskNew_V(int TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskNew_V(TaskNo, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewTaskNew_VAsync(int TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskNew_VAsync(TaskNo, TaskVersion, GrpCode);
        }
        
        public byte[] GetData_V(string Where, string TaskVersion, string GrpCode) {
            return base.Channel.GetData_V(Where, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetData_VAsync(string Where, string TaskVersion, string GrpCode) {
            return base.Channel.GetData_VAsync(Where, TaskVersion, GrpCode);
        }
        
        public byte[] GetSummary(string Where, string TaskVersion, string GrpCode) {
            return base.Channel.GetSummary(Where, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetSummaryAsync(string Where, string TaskVersion, string GrpCode) {
            return base.Channel.GetSummaryAsync(Where, TaskVersion, GrpCode);
        }
        
        public byte[] ViewTaskImageNew_V(string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskImageNew_V(TaskNo, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewTaskImageNew_VAsync(string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ViewTaskImageNew_VAsync(TaskNo, TaskVersion, GrpCode);
        }
        
        public byte[] ITaskimageNew_V(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ITaskimageNew_V(usersno, bytes, TaskNo, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ITaskimageNew_VAsync(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.ITaskimageNew_VAsync(usersno, bytes, TaskNo, TaskVersion, GrpCode);
        }
        
        public byte[] DeleteTaskNew_V(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.DeleteTaskNew_V(StrUsersno, TaskNo, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> DeleteTaskNew_VAsync(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.DeleteTaskNew_VAsync(StrUsersno, TaskNo, TaskVersion, GrpCode);
        }
        
        public byte[] SendtaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.SendtaskReminder(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> SendtaskReminderAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.SendtaskReminderAsync(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public byte[] CurrentTaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.CurrentTaskReminder(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> CurrentTaskReminderAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.CurrentTaskReminderAsync(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public byte[] CurrentTaskReminderPushNotification(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.CurrentTaskReminderPushNotification(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> CurrentTaskReminderPushNotificationAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.CurrentTaskReminderPushNotificationAsync(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public byte[] TaskNotification(string value, string GrpCode) {
            return base.Channel.TaskNotification(value, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> TaskNotificationAsync(string value, string GrpCode) {
            return base.Channel.TaskNotificationAsync(value, GrpCode);
        }
        
        public byte[] InsertTaskTout(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.InsertTaskTout(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskToutAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.InsertTaskToutAsync(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public byte[] CommonInsert_V(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode) {
            return base.Channel.CommonInsert_V(MUSno, SubUserName, Table, Flg, PSNO, COl1, COl2, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> CommonInsert_VAsync(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode) {
            return base.Channel.CommonInsert_VAsync(MUSno, SubUserName, Table, Flg, PSNO, COl1, COl2, TaskVersion, GrpCode);
        }
        
        public byte[] CommonLoadData_V(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode) {
            return base.Channel.CommonLoadData_V(MUSno, TableFlg, Va1, Va2, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> CommonLoadData_VAsync(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode) {
            return base.Channel.CommonLoadData_VAsync(MUSno, TableFlg, Va1, Va2, TaskVersion, GrpCode);
        }
        
        public byte[] UpdateCrashReports_V(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateCrashReports_V(CrashDetails, CrashType, CrashPage, Usersno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> UpdateCrashReports_VAsync(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode) {
            return base.Channel.UpdateCrashReports_VAsync(CrashDetails, CrashType, CrashPage, Usersno, TaskVersion, GrpCode);
        }
        
        public byte[] InsertTaskimage(string usersno, byte[] bytes, string TaskNo, string GrpCode) {
            return base.Channel.InsertTaskimage(usersno, bytes, TaskNo, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskimageAsync(string usersno, byte[] bytes, string TaskNo, string GrpCode) {
            return base.Channel.InsertTaskimageAsync(usersno, bytes, TaskNo, GrpCode);
        }
        
        public byte[] SendMailTaskDetails_Cat(string Whereclasetask, string typeval, string GrpCode) {
            return base.Channel.SendMailTaskDetails_Cat(Whereclasetask, typeval, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> SendMailTaskDetails_CatAsync(string Whereclasetask, string typeval, string GrpCode) {
            return base.Channel.SendMailTaskDetails_CatAsync(Whereclasetask, typeval, GrpCode);
        }
        
        public byte[] SendMailleave(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.SendMailleave(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> SendMailleaveAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode) {
            return base.Channel.SendMailleaveAsync(valueleaveDS, Username, opt_Type, GrpCode);
        }
        
        public byte[] MoveToDataHistoryTable(string StrUsersno, string UptoDate, string GrpCode) {
            return base.Channel.MoveToDataHistoryTable(StrUsersno, UptoDate, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> MoveToDataHistoryTableAsync(string StrUsersno, string UptoDate, string GrpCode) {
            return base.Channel.MoveToDataHistoryTableAsync(StrUsersno, UptoDate, GrpCode);
        }
        
        public byte[] QuikAction(string StrUsersno, string GrpCode) {
            return base.Channel.QuikAction(StrUsersno, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> QuikActionAsync(string StrUsersno, string GrpCode) {
            return base.Channel.QuikActionAsync(StrUsersno, GrpCode);
        }
        
        public byte[] QuikActionV1(string StrUsersno, string GrpCode) {
            return base.Channel.QuikActionV1(StrUsersno, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> QuikActionV1Async(string StrUsersno, string GrpCode) {
            return base.Channel.QuikActionV1Async(StrUsersno, GrpCode);
        }
        
        public byte[] Report(string FrDate, string ToDate, string GrpCode) {
            return base.Channel.Report(FrDate, ToDate, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ReportAsync(string FrDate, string ToDate, string GrpCode) {
            return base.Channel.ReportAsync(FrDate, ToDate, GrpCode);
        }
        
        public byte[] Getshift(string GrpCode) {
            return base.Channel.Getshift(GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetshiftAsync(string GrpCode) {
            return base.Channel.GetshiftAsync(GrpCode);
        }
        
        public byte[] InsertUserProfile(string USno, byte[] bytes, string Remarks, string GrpCode) {
            return base.Channel.InsertUserProfile(USno, bytes, Remarks, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertUserProfileAsync(string USno, byte[] bytes, string Remarks, string GrpCode) {
            return base.Channel.InsertUserProfileAsync(USno, bytes, Remarks, GrpCode);
        }
        
        public byte[] ViewUserProfile(string USno, string GrpCode) {
            return base.Channel.ViewUserProfile(USno, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ViewUserProfileAsync(string USno, string GrpCode) {
            return base.Channel.ViewUserProfileAsync(USno, GrpCode);
        }
        
        public string GetNotifyMeaage(string StrDeviceID, string GrpCode) {
            return base.Channel.GetNotifyMeaage(StrDeviceID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<string> GetNotifyMeaageAsync(string StrDeviceID, string GrpCode) {
            return base.Channel.GetNotifyMeaageAsync(StrDeviceID, GrpCode);
        }
        
        public TaskSvr.TASKSVR.CompositeType GetDataUsingDataContract(TaskSvr.TASKSVR.CompositeType composite) {
            return base.Channel.GetDataUsingDataContract(composite);
        }
        
        public System.Threading.Tasks.Task<TaskSvr.TASKSVR.CompositeType> GetDataUsingDataContractAsync(TaskSvr.TASKSVR.CompositeType composite) {
            return base.Channel.GetDataUsingDataContractAsync(composite);
        }
        
        public byte[] SelectDT(string type, string StrQuery, string GrpCode) {
            return base.Channel.SelectDT(type, StrQuery, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> SelectDTAsync(string type, string StrQuery, string GrpCode) {
            return base.Channel.SelectDTAsync(type, StrQuery, GrpCode);
        }
        
        public int Update_MsgNotify_ID(string UserID, int USno, string MNID, string GrpCode) {
            return base.Channel.Update_MsgNotify_ID(UserID, USno, MNID, GrpCode);
        }
        
        public System.Threading.Tasks.Task<int> Update_MsgNotify_IDAsync(string UserID, int USno, string MNID, string GrpCode) {
            return base.Channel.Update_MsgNotify_IDAsync(UserID, USno, MNID, GrpCode);
        }
        
        public int Update_MsgNotify_ID_WithDevice(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode) {
            return base.Channel.Update_MsgNotify_ID_WithDevice(UserID, USno, MNID, DviceID, ostype, GrpCode);
        }
        
        public System.Threading.Tasks.Task<int> Update_MsgNotify_ID_WithDeviceAsync(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode) {
            return base.Channel.Update_MsgNotify_ID_WithDeviceAsync(UserID, USno, MNID, DviceID, ostype, GrpCode);
        }
        
        public int Update_NotificationMsgID(string UserID, int USno, string MsgID, string Sts, string GrpCode) {
            return base.Channel.Update_NotificationMsgID(UserID, USno, MsgID, Sts, GrpCode);
        }
        
        public System.Threading.Tasks.Task<int> Update_NotificationMsgIDAsync(string UserID, int USno, string MsgID, string Sts, string GrpCode) {
            return base.Channel.Update_NotificationMsgIDAsync(UserID, USno, MsgID, Sts, GrpCode);
        }
        
        public int Update_NotificationMsgIDNew(string UserID, int USno, string MsgID, string Sts, string Delverydate, string GrpCode) {
            return base.Channel.Update_NotificationMsgIDNew(UserID, USno, MsgID, Sts, Delverydate, GrpCode);
        }
        
        public System.Threading.Tasks.Task<int> Update_NotificationMsgIDNewAsync(string UserID, int USno, string MsgID, string Sts, string Delverydate, string GrpCode) {
            return base.Channel.Update_NotificationMsgIDNewAsync(UserID, USno, MsgID, Sts, Delverydate, GrpCode);
        }
        
        public int ExecuteNonQuery(string StrQry, string GrpCode) {
            return base.Channel.ExecuteNonQuery(StrQry, GrpCode);
        }
        
        public System.Threading.Tasks.Task<int> ExecuteNonQueryAsync(string StrQry, string GrpCode) {
            return base.Channel.ExecuteNonQueryAsync(StrQry, GrpCode);
        }
        
        public byte[] ExecuteDataSet(string StrQry, string GrpCode) {
            return base.Channel.ExecuteDataSet(StrQry, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ExecuteDataSetAsync(string StrQry, string GrpCode) {
            return base.Channel.ExecuteDataSetAsync(StrQry, GrpCode);
        }
        
        public byte[] ExecuteDataTable(string StrQry, string GrpCode) {
            return base.Channel.ExecuteDataTable(StrQry, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> ExecuteDataTableAsync(string StrQry, string GrpCode) {
            return base.Channel.ExecuteDataTableAsync(StrQry, GrpCode);
        }
        
        public string ExecuteScalar(string StrQry, string GrpCode) {
            return base.Channel.ExecuteScalar(StrQry, GrpCode);
        }
        
        public System.Threading.Tasks.Task<string> ExecuteScalarAsync(string StrQry, string GrpCode) {
            return base.Channel.ExecuteScalarAsync(StrQry, GrpCode);
        }
        
        public byte[] InsertTaskbasic(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string DTUsersno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskbasic(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, DTUsersno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskbasicAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string DTUsersno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskbasicAsync(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, DTUsersno, TaskVersion, GrpCode);
        }
        
        public byte[] InsertTaskDetails(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskDetails(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, MTask, DTUsersno, Txtremarks, bytes, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskDetailsAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskDetailsAsync(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, MTask, DTUsersno, Txtremarks, bytes, TaskVersion, GrpCode);
        }
        
        public byte[] InsertTaskDetails_Update(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskSno, string sts, string DSno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskDetails_Update(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, MTask, DTUsersno, Txtremarks, bytes, TaskSno, sts, DSno, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<byte[]> InsertTaskDetails_UpdateAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskSno, string sts, string DSno, string TaskVersion, string GrpCode) {
            return base.Channel.InsertTaskDetails_UpdateAsync(MUSno, MAssignDate, DTargetDate, MTaskDate, MTaskSub, MTask, DTUsersno, Txtremarks, bytes, TaskSno, sts, DSno, TaskVersion, GrpCode);
        }
        
        public string TaskDetails_PDF(string USno, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.TaskDetails_PDF(USno, TaskNo, TaskVersion, GrpCode);
        }
        
        public System.Threading.Tasks.Task<string> TaskDetails_PDFAsync(string USno, string TaskNo, string TaskVersion, string GrpCode) {
            return base.Channel.TaskDetails_PDFAsync(USno, TaskNo, TaskVersion, GrpCode);
        }
    }
}
