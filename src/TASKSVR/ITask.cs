#pragma warning disable 1591

namespace TaskSvr.TASKSVR {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="TASKSVR.ITask")]
    public interface ITask {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetLogin", ReplyAction="http://tempuri.org/ITask/GetLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetLoginStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetLogin(string UID, string PWD, string ApkVersion, string f1, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetLogin_Switch", ReplyAction="http://tempuri.org/ITask/GetLogin_SwitchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetLogin_SwitchStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetLogin_Switch(string UID, string ApkVersion, string f1, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetLogin", ReplyAction="http://tempuri.org/ITask/GetLoginResponse")]
        System.Threading.Tasks.Task<byte[]> GetLoginAsync(string UID, string PWD, string ApkVersion, string f1, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetGroupCode", ReplyAction="http://tempuri.org/ITask/GetGroupCodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetGroupCodeStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetGroupCode(string MobNO, string f1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetGroupCode", ReplyAction="http://tempuri.org/ITask/GetGroupCodeResponse")]
        System.Threading.Tasks.Task<byte[]> GetGroupCodeAsync(string MobNO, string f1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDirectLogin", ReplyAction="http://tempuri.org/ITask/GetDirectLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetDirectLoginStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetDirectLogin(string DeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDirectLogin", ReplyAction="http://tempuri.org/ITask/GetDirectLoginResponse")]
        System.Threading.Tasks.Task<byte[]> GetDirectLoginAsync(string DeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Register", ReplyAction="http://tempuri.org/ITask/RegisterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/RegisterStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] Register(string UserID, string Mobileno, string DeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Register", ReplyAction="http://tempuri.org/ITask/RegisterResponse")]
        System.Threading.Tasks.Task<byte[]> RegisterAsync(string UserID, string Mobileno, string DeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/LastLogin", ReplyAction="http://tempuri.org/ITask/LastLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/LastLoginStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] LastLogin(string Sno, string deviceid, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/LastLogin", ReplyAction="http://tempuri.org/ITask/LastLoginResponse")]
        System.Threading.Tasks.Task<byte[]> LastLoginAsync(string Sno, string deviceid, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/LastLoginNew", ReplyAction="http://tempuri.org/ITask/LastLoginNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/LastLoginNewStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] LastLoginNew(string Sno, string deviceid, string ostype, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/LastLoginNew", ReplyAction="http://tempuri.org/ITask/LastLoginNewResponse")]
        System.Threading.Tasks.Task<byte[]> LastLoginNewAsync(string Sno, string deviceid, string ostype, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetNotificationLog", ReplyAction="http://tempuri.org/ITask/GetNotificationLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetNotificationLogStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetNotificationLog(string USno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetNotificationLog", ReplyAction="http://tempuri.org/ITask/GetNotificationLogResponse")]
        System.Threading.Tasks.Task<byte[]> GetNotificationLogAsync(string USno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetLogout", ReplyAction="http://tempuri.org/ITask/GetLogoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetLogoutStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetLogout(string UID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetLogout", ReplyAction="http://tempuri.org/ITask/GetLogoutResponse")]
        System.Threading.Tasks.Task<byte[]> GetLogoutAsync(string UID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ChangePWD", ReplyAction="http://tempuri.org/ITask/ChangePWDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ChangePWDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ChangePWD(string Ucode, string OldEncryptedPwd, string Newpwd, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ChangePWD", ReplyAction="http://tempuri.org/ITask/ChangePWDResponse")]
        System.Threading.Tasks.Task<byte[]> ChangePWDAsync(string Ucode, string OldEncryptedPwd, string Newpwd, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ResetPWD", ReplyAction="http://tempuri.org/ITask/ResetPWDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ResetPWDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ResetPWD(string Ucode, string Newpwd, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ResetPWD", ReplyAction="http://tempuri.org/ITask/ResetPWDResponse")]
        System.Threading.Tasks.Task<byte[]> ResetPWDAsync(string Ucode, string Newpwd, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetOTPMobNo", ReplyAction="http://tempuri.org/ITask/GetOTPMobNoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetOTPMobNoStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetOTPMobNo(string value1, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetOTPMobNo", ReplyAction="http://tempuri.org/ITask/GetOTPMobNoResponse")]
        System.Threading.Tasks.Task<byte[]> GetOTPMobNoAsync(string value1, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDeviceID", ReplyAction="http://tempuri.org/ITask/GetDeviceIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetDeviceIDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetDeviceID(string StrDeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDeviceID", ReplyAction="http://tempuri.org/ITask/GetDeviceIDResponse")]
        System.Threading.Tasks.Task<byte[]> GetDeviceIDAsync(string StrDeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ForgotPWD", ReplyAction="http://tempuri.org/ITask/ForgotPWDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ForgotPWDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ForgotPWD(string UID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ForgotPWD", ReplyAction="http://tempuri.org/ITask/ForgotPWDResponse")]
        System.Threading.Tasks.Task<byte[]> ForgotPWDAsync(string UID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendPWD", ReplyAction="http://tempuri.org/ITask/SendPWDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/SendPWDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] SendPWD(string UID, int OTP, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendPWD", ReplyAction="http://tempuri.org/ITask/SendPWDResponse")]
        System.Threading.Tasks.Task<byte[]> SendPWDAsync(string UID, int OTP, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetData", ReplyAction="http://tempuri.org/ITask/GetDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetDataStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetData(string Where, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetData", ReplyAction="http://tempuri.org/ITask/GetDataResponse")]
        System.Threading.Tasks.Task<byte[]> GetDataAsync(string Where, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetUsers", ReplyAction="http://tempuri.org/ITask/GetUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetUsersStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetUsers(string Where, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetUsers", ReplyAction="http://tempuri.org/ITask/GetUsersResponse")]
        System.Threading.Tasks.Task<byte[]> GetUsersAsync(string Where, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetHistoryRemarks", ReplyAction="http://tempuri.org/ITask/GetHistoryRemarksResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetHistoryRemarksStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetHistoryRemarks(string Usersno, string Tasksno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetHistoryRemarks", ReplyAction="http://tempuri.org/ITask/GetHistoryRemarksResponse")]
        System.Threading.Tasks.Task<byte[]> GetHistoryRemarksAsync(string Usersno, string Tasksno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskSendNotification", ReplyAction="http://tempuri.org/ITask/TaskSendNotificationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/TaskSendNotificationStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] TaskSendNotification(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskSendNotification", ReplyAction="http://tempuri.org/ITask/TaskSendNotificationResponse")]
        System.Threading.Tasks.Task<byte[]> TaskSendNotificationAsync(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetMoveListout", ReplyAction="http://tempuri.org/ITask/GetMoveListoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetMoveListoutStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetMoveListout(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetMoveListout", ReplyAction="http://tempuri.org/ITask/GetMoveListoutResponse")]
        System.Threading.Tasks.Task<byte[]> GetMoveListoutAsync(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskNew_V", ReplyAction="http://tempuri.org/ITask/InsertTaskNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskNew_V(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskNew_V", ReplyAction="http://tempuri.org/ITask/InsertTaskNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskNew_VAsync(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateTaskNew_V", ReplyAction="http://tempuri.org/ITask/UpdateTaskNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/UpdateTaskNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] UpdateTaskNew_V(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateTaskNew_V", ReplyAction="http://tempuri.org/ITask/UpdateTaskNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> UpdateTaskNew_VAsync(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateTaskNew_Quick", ReplyAction="http://tempuri.org/ITask/UpdateTaskNew_QuickResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/UpdateTaskNew_QuickStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] UpdateTaskNew_Quick(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateTaskNew_Quick", ReplyAction="http://tempuri.org/ITask/UpdateTaskNew_QuickResponse")]
        System.Threading.Tasks.Task<byte[]> UpdateTaskNew_QuickAsync(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskshortTabNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskshortTabNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewTaskshortTabNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewTaskshortTabNew_V(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskshortTabNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskshortTabNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> ViewTaskshortTabNew_VAsync(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskshortTabNew_Version1", ReplyAction="http://tempuri.org/ITask/ViewTaskshortTabNew_Version1Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewTaskshortTabNew_Version1StringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewTaskshortTabNew_Version1(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskshortTabNew_Version1", ReplyAction="http://tempuri.org/ITask/ViewTaskshortTabNew_Version1Response")]
        System.Threading.Tasks.Task<byte[]> ViewTaskshortTabNew_Version1Async(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno, string History, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskToday", ReplyAction="http://tempuri.org/ITask/ViewTaskTodayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewTaskTodayStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewTaskToday(string Status, int UserSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskToday", ReplyAction="http://tempuri.org/ITask/ViewTaskTodayResponse")]
        System.Threading.Tasks.Task<byte[]> ViewTaskTodayAsync(string Status, int UserSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewTaskNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewTaskNew_V(int TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> ViewTaskNew_VAsync(int TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetData_V", ReplyAction="http://tempuri.org/ITask/GetData_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetData_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetData_V(string Where, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetData_V", ReplyAction="http://tempuri.org/ITask/GetData_VResponse")]
        System.Threading.Tasks.Task<byte[]> GetData_VAsync(string Where, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetSummary", ReplyAction="http://tempuri.org/ITask/GetSummaryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetSummaryStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] GetSummary(string Where, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetSummary", ReplyAction="http://tempuri.org/ITask/GetSummaryResponse")]
        System.Threading.Tasks.Task<byte[]> GetSummaryAsync(string Where, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskImageNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskImageNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewTaskImageNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewTaskImageNew_V(string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewTaskImageNew_V", ReplyAction="http://tempuri.org/ITask/ViewTaskImageNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> ViewTaskImageNew_VAsync(string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ITaskimageNew_V", ReplyAction="http://tempuri.org/ITask/ITaskimageNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ITaskimageNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ITaskimageNew_V(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ITaskimageNew_V", ReplyAction="http://tempuri.org/ITask/ITaskimageNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> ITaskimageNew_VAsync(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/DeleteTaskNew_V", ReplyAction="http://tempuri.org/ITask/DeleteTaskNew_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/DeleteTaskNew_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] DeleteTaskNew_V(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/DeleteTaskNew_V", ReplyAction="http://tempuri.org/ITask/DeleteTaskNew_VResponse")]
        System.Threading.Tasks.Task<byte[]> DeleteTaskNew_VAsync(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendtaskReminder", ReplyAction="http://tempuri.org/ITask/SendtaskReminderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/SendtaskReminderStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] SendtaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendtaskReminder", ReplyAction="http://tempuri.org/ITask/SendtaskReminderResponse")]
        System.Threading.Tasks.Task<byte[]> SendtaskReminderAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CurrentTaskReminder", ReplyAction="http://tempuri.org/ITask/CurrentTaskReminderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/CurrentTaskReminderStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] CurrentTaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CurrentTaskReminder", ReplyAction="http://tempuri.org/ITask/CurrentTaskReminderResponse")]
        System.Threading.Tasks.Task<byte[]> CurrentTaskReminderAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CurrentTaskReminderPushNotification", ReplyAction="http://tempuri.org/ITask/CurrentTaskReminderPushNotificationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/CurrentTaskReminderPushNotificationStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] CurrentTaskReminderPushNotification(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CurrentTaskReminderPushNotification", ReplyAction="http://tempuri.org/ITask/CurrentTaskReminderPushNotificationResponse")]
        System.Threading.Tasks.Task<byte[]> CurrentTaskReminderPushNotificationAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskNotification", ReplyAction="http://tempuri.org/ITask/TaskNotificationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/TaskNotificationStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] TaskNotification(string value, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskNotification", ReplyAction="http://tempuri.org/ITask/TaskNotificationResponse")]
        System.Threading.Tasks.Task<byte[]> TaskNotificationAsync(string value, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskTout", ReplyAction="http://tempuri.org/ITask/InsertTaskToutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskToutStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskTout(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskTout", ReplyAction="http://tempuri.org/ITask/InsertTaskToutResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskToutAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CommonInsert_V", ReplyAction="http://tempuri.org/ITask/CommonInsert_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/CommonInsert_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] CommonInsert_V(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CommonInsert_V", ReplyAction="http://tempuri.org/ITask/CommonInsert_VResponse")]
        System.Threading.Tasks.Task<byte[]> CommonInsert_VAsync(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CommonLoadData_V", ReplyAction="http://tempuri.org/ITask/CommonLoadData_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/CommonLoadData_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] CommonLoadData_V(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/CommonLoadData_V", ReplyAction="http://tempuri.org/ITask/CommonLoadData_VResponse")]
        System.Threading.Tasks.Task<byte[]> CommonLoadData_VAsync(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateCrashReports_V", ReplyAction="http://tempuri.org/ITask/UpdateCrashReports_VResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/UpdateCrashReports_VStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] UpdateCrashReports_V(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/UpdateCrashReports_V", ReplyAction="http://tempuri.org/ITask/UpdateCrashReports_VResponse")]
        System.Threading.Tasks.Task<byte[]> UpdateCrashReports_VAsync(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskimage", ReplyAction="http://tempuri.org/ITask/InsertTaskimageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskimageStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskimage(string usersno, byte[] bytes, string TaskNo, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskimage", ReplyAction="http://tempuri.org/ITask/InsertTaskimageResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskimageAsync(string usersno, byte[] bytes, string TaskNo, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendMailTaskDetails_Cat", ReplyAction="http://tempuri.org/ITask/SendMailTaskDetails_CatResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/SendMailTaskDetails_CatStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] SendMailTaskDetails_Cat(string Whereclasetask, string typeval, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendMailTaskDetails_Cat", ReplyAction="http://tempuri.org/ITask/SendMailTaskDetails_CatResponse")]
        System.Threading.Tasks.Task<byte[]> SendMailTaskDetails_CatAsync(string Whereclasetask, string typeval, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendMailleave", ReplyAction="http://tempuri.org/ITask/SendMailleaveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/SendMailleaveStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] SendMailleave(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SendMailleave", ReplyAction="http://tempuri.org/ITask/SendMailleaveResponse")]
        System.Threading.Tasks.Task<byte[]> SendMailleaveAsync(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/MoveToDataHistoryTable", ReplyAction="http://tempuri.org/ITask/MoveToDataHistoryTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/MoveToDataHistoryTableStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] MoveToDataHistoryTable(string StrUsersno, string UptoDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/MoveToDataHistoryTable", ReplyAction="http://tempuri.org/ITask/MoveToDataHistoryTableResponse")]
        System.Threading.Tasks.Task<byte[]> MoveToDataHistoryTableAsync(string StrUsersno, string UptoDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/QuikAction", ReplyAction="http://tempuri.org/ITask/QuikActionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/QuikActionStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] QuikAction(string StrUsersno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/QuikAction", ReplyAction="http://tempuri.org/ITask/QuikActionResponse")]
        System.Threading.Tasks.Task<byte[]> QuikActionAsync(string StrUsersno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/QuikActionV1", ReplyAction="http://tempuri.org/ITask/QuikActionV1Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/QuikActionV1StringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] QuikActionV1(string StrUsersno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/QuikActionV1", ReplyAction="http://tempuri.org/ITask/QuikActionV1Response")]
        System.Threading.Tasks.Task<byte[]> QuikActionV1Async(string StrUsersno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Report", ReplyAction="http://tempuri.org/ITask/ReportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ReportStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] Report(string FrDate, string ToDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Report", ReplyAction="http://tempuri.org/ITask/ReportResponse")]
        System.Threading.Tasks.Task<byte[]> ReportAsync(string FrDate, string ToDate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Getshift", ReplyAction="http://tempuri.org/ITask/GetshiftResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetshiftStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] Getshift(string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Getshift", ReplyAction="http://tempuri.org/ITask/GetshiftResponse")]
        System.Threading.Tasks.Task<byte[]> GetshiftAsync(string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertUserProfile", ReplyAction="http://tempuri.org/ITask/InsertUserProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertUserProfileStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertUserProfile(string USno, byte[] bytes, string Remarks, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertUserProfile", ReplyAction="http://tempuri.org/ITask/InsertUserProfileResponse")]
        System.Threading.Tasks.Task<byte[]> InsertUserProfileAsync(string USno, byte[] bytes, string Remarks, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewUserProfile", ReplyAction="http://tempuri.org/ITask/ViewUserProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ViewUserProfileStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ViewUserProfile(string USno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ViewUserProfile", ReplyAction="http://tempuri.org/ITask/ViewUserProfileResponse")]
        System.Threading.Tasks.Task<byte[]> ViewUserProfileAsync(string USno, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetNotifyMeaage", ReplyAction="http://tempuri.org/ITask/GetNotifyMeaageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/GetNotifyMeaageStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        string GetNotifyMeaage(string StrDeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetNotifyMeaage", ReplyAction="http://tempuri.org/ITask/GetNotifyMeaageResponse")]
        System.Threading.Tasks.Task<string> GetNotifyMeaageAsync(string StrDeviceID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDataUsingDataContract", ReplyAction="http://tempuri.org/ITask/GetDataUsingDataContractResponse")]
        TaskSvr.TASKSVR.CompositeType GetDataUsingDataContract(TaskSvr.TASKSVR.CompositeType composite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/GetDataUsingDataContract", ReplyAction="http://tempuri.org/ITask/GetDataUsingDataContractResponse")]
        System.Threading.Tasks.Task<TaskSvr.TASKSVR.CompositeType> GetDataUsingDataContractAsync(TaskSvr.TASKSVR.CompositeType composite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SelectDT", ReplyAction="http://tempuri.org/ITask/SelectDTResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/SelectDTStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] SelectDT(string type, string StrQuery, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/SelectDT", ReplyAction="http://tempuri.org/ITask/SelectDTResponse")]
        System.Threading.Tasks.Task<byte[]> SelectDTAsync(string type, string StrQuery, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_MsgNotify_ID", ReplyAction="http://tempuri.org/ITask/Update_MsgNotify_IDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/Update_MsgNotify_IDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        int Update_MsgNotify_ID(string UserID, int USno, string MNID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_MsgNotify_ID", ReplyAction="http://tempuri.org/ITask/Update_MsgNotify_IDResponse")]
        System.Threading.Tasks.Task<int> Update_MsgNotify_IDAsync(string UserID, int USno, string MNID, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_MsgNotify_ID_WithDevice", ReplyAction="http://tempuri.org/ITask/Update_MsgNotify_ID_WithDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/Update_MsgNotify_ID_WithDeviceStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        int Update_MsgNotify_ID_WithDevice(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_MsgNotify_ID_WithDevice", ReplyAction="http://tempuri.org/ITask/Update_MsgNotify_ID_WithDeviceResponse")]
        System.Threading.Tasks.Task<int> Update_MsgNotify_ID_WithDeviceAsync(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_NotificationMsgID", ReplyAction="http://tempuri.org/ITask/Update_NotificationMsgIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/Update_NotificationMsgIDStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        int Update_NotificationMsgID(string UserID, int USno, string MsgID, string Sts, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_NotificationMsgID", ReplyAction="http://tempuri.org/ITask/Update_NotificationMsgIDResponse")]
        System.Threading.Tasks.Task<int> Update_NotificationMsgIDAsync(string UserID, int USno, string MsgID, string Sts, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_NotificationMsgIDNew", ReplyAction="http://tempuri.org/ITask/Update_NotificationMsgIDNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/Update_NotificationMsgIDNewStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        int Update_NotificationMsgIDNew(string UserID, int USno, string MsgID, string Sts, string Delverydate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/Update_NotificationMsgIDNew", ReplyAction="http://tempuri.org/ITask/Update_NotificationMsgIDNewResponse")]
        System.Threading.Tasks.Task<int> Update_NotificationMsgIDNewAsync(string UserID, int USno, string MsgID, string Sts, string Delverydate, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteNonQuery", ReplyAction="http://tempuri.org/ITask/ExecuteNonQueryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ExecuteNonQueryStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        int ExecuteNonQuery(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteNonQuery", ReplyAction="http://tempuri.org/ITask/ExecuteNonQueryResponse")]
        System.Threading.Tasks.Task<int> ExecuteNonQueryAsync(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteDataSet", ReplyAction="http://tempuri.org/ITask/ExecuteDataSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ExecuteDataSetStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ExecuteDataSet(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteDataSet", ReplyAction="http://tempuri.org/ITask/ExecuteDataSetResponse")]
        System.Threading.Tasks.Task<byte[]> ExecuteDataSetAsync(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteDataTable", ReplyAction="http://tempuri.org/ITask/ExecuteDataTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ExecuteDataTableStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] ExecuteDataTable(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteDataTable", ReplyAction="http://tempuri.org/ITask/ExecuteDataTableResponse")]
        System.Threading.Tasks.Task<byte[]> ExecuteDataTableAsync(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteScalar", ReplyAction="http://tempuri.org/ITask/ExecuteScalarResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/ExecuteScalarStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        string ExecuteScalar(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/ExecuteScalar", ReplyAction="http://tempuri.org/ITask/ExecuteScalarResponse")]
        System.Threading.Tasks.Task<string> ExecuteScalarAsync(string StrQry, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskbasic", ReplyAction="http://tempuri.org/ITask/InsertTaskbasicResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskbasicStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskbasic(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string DTUsersno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskbasic", ReplyAction="http://tempuri.org/ITask/InsertTaskbasicResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskbasicAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string DTUsersno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskDetails", ReplyAction="http://tempuri.org/ITask/InsertTaskDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskDetailsStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskDetails(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskDetails", ReplyAction="http://tempuri.org/ITask/InsertTaskDetailsResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskDetailsAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskDetails_Update", ReplyAction="http://tempuri.org/ITask/InsertTaskDetails_UpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/InsertTaskDetails_UpdateStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        byte[] InsertTaskDetails_Update(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskSno, string sts, string DSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/InsertTaskDetails_Update", ReplyAction="http://tempuri.org/ITask/InsertTaskDetails_UpdateResponse")]
        System.Threading.Tasks.Task<byte[]> InsertTaskDetails_UpdateAsync(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskSno, string sts, string DSno, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskDetails_PDF", ReplyAction="http://tempuri.org/ITask/TaskDetails_PDFResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITask/TaskDetails_PDFStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
        string TaskDetails_PDF(string USno, string TaskNo, string TaskVersion, string GrpCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITask/TaskDetails_PDF", ReplyAction="http://tempuri.org/ITask/TaskDetails_PDFResponse")]
        System.Threading.Tasks.Task<string> TaskDetails_PDFAsync(string USno, string TaskNo, string TaskVersion, string GrpCode);
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="CompositeType", Namespace="http://schemas.datacontract.org/2004/07/TaskSvr")]
    public partial class CompositeType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BoolValue { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StringValue { get; set; }
    }
}

#pragma warning restore 1591
