/*
 * Declares the WCF service contract that the host exposes. Each OperationContract method becomes a
 * remote operation, and clients are built against these names, parameter lists and return types.
 * Nearly every operation takes GrpCode as its last parameter and returns a byte array.
 * GetGroupCode has no GrpCode, a few operations return int or string, and GetDataUsingDataContract
 * uses CompositeType. Newer behaviour is added as separately named operations (suffixes such as
 * V1, _V, New, Version1) beside the older ones, not by changing existing signatures.
 */
using Newtonsoft.Json;
using System;
using System.ServiceModel;

namespace TaskSvr
{
    /// <summary>
    /// WCF matches messages to operations by name, and parameter names become element names in the
    /// message body. Renaming an operation or a parameter, or changing its type, breaks clients
    /// built against the old contract.
    /// </summary>
    [ServiceContract]
    public interface ITask
    {
        /// <summary>
        /// FaultContract(typeof(string)) lets the implementation throw
        /// FaultException&lt;string&gt;, which clients receive as a typed fault carrying a string.
        /// Other exceptions reach them only as generic faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetLogin(string UID, string PWD, string ApkVersion, string f1,string GrpCode);

        /// <summary>
        /// GetGroupCode is the only byte-array operation without a GrpCode parameter; it takes just
        /// MobNO and f1.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetGroupCode(string MobNO, string f1);

        /// <summary>
        /// GetDirectLogin needs only a device ID and GrpCode, unlike GetLogin, which also takes
        /// UID, PWD, ApkVersion and f1.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetDirectLogin(string DeviceID, string GrpCode);

        /// <summary>
        /// Register takes UserID, Mobileno and DeviceID together, so all three must be known before
        /// the call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] Register(string UserID, string Mobileno, string DeviceID, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] LastLogin(string Sno, string deviceid, string GrpCode);

        /// <summary>
        /// LastLoginNew matches LastLogin except for ostype, inserted before GrpCode. Keeping both
        /// leaves the older operation's wire signature unchanged.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] LastLoginNew(string Sno, string deviceid,string ostype, string GrpCode);

        /// <summary>
        /// GetNotificationLog takes a user serial number as a string named USno.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetNotificationLog(string USno, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetLogout(string UID, string GrpCode);

        /// <summary>
        /// ChangePWD takes the old password in OldEncryptedPwd, while ResetPWD below takes no old
        /// password at all.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ChangePWD(string Ucode, string OldEncryptedPwd, string Newpwd, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ResetPWD(string Ucode, string Newpwd, string GrpCode);

        /// <summary>
        /// ResetMNID takes only Ucode and GrpCode, unlike the Update_MsgNotify_ID operations, which
        /// also carry the new MNID value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ResetMNID(string Ucode, string GrpCode);
        /*start new011023*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetOTPMobNo(string value1, string GrpCode);

        /// <summary>
        /// GetDeviceID and GetOTPMobNo both take one string value plus GrpCode.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetDeviceID(string StrDeviceID, string GrpCode);

      
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ForgotPWD(string UID, string GrpCode);

        /// <summary>
        /// OTP is an int here, so leading zeros are lost in transit: 0427 arrives as 427.
        /// TaskComplete_Verify_OTP takes its OTP as a string instead.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] SendPWD(string UID, int OTP, string GrpCode);

        /// <summary>
        /// GetData and GetUsers share the same signature, a string named Where plus GrpCode;
        /// GetData_V later adds TaskVersion between them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetData(string Where, string GrpCode);
        /*start new011023*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetUsers(string Where, string GrpCode);

        /// <summary>
        /// GetHistoryRemarks and GetHistoryRemarksV1 have identical parameters, so any difference
        /// between them lies only in the implementation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetHistoryRemarks(string Usersno, string Tasksno, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetHistoryRemarksV1(string Usersno, string Tasksno, string GrpCode);
        /*start new03042024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetLogin_Switch(string UID, string ApkVersion, string f1, string GrpCode);
        /*End new03042024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] TaskSendNotification(string UserSno, string Tittle, string Messages, string Whatsapp, string Notification, string SMS, string FromUserSno, byte[] bytes, string GrpCode);

        /// <summary>
        /// GetMoveListout takes dates as plain strings and a list of task numbers packed into one
        /// string, TasksnoList. Their formats are fixed only by the implementation, so clients have
        /// to match it exactly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetMoveListout(string USno, string TasksnoList, string TasksnoFlag, string FrmDate, string ToDate, string GrpCode);
        /*start new11102023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskNew_V(string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType, string MReminderDate, string DTUsersno, string DTargetDate, string DRemarks, string DeviceID, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);
        /*end new11102023*/

       

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] UpdateTaskNew_V(string TaskNo, string MUSno, string MAssignDate, string MTaskDate, string MTaskSub, string MTask, string MReminderType,
string MReminderDate, byte[] Updatedata, byte[] bytes, string USubSno, string TaskVersion, string GrpCode);

        /*start 021223*/
        /*start new19102023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] UpdateTaskNew_Quick(string TaskNo, string TDSno, string TaskUSno, string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode);
        /*End new19102023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskshortTabNew_V(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate, string Status, int UserSno,
         string History, string TaskVersion, string GrpCode);

        /// <summary>
        /// Both short-tab views take UserSno as an int, while most other operations pass user
        /// numbers as strings, so clients must send a whole number here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskshortTabNew_Version1(string Ass_FDate, string Ass_TDate, string Tar_FDate, string Tar_TDate,
         string Status, int UserSno, string History, string TaskVersion, string GrpCode);
        /// <summary>
        /// ViewTaskAllV1 takes Status alone, whereas ViewTaskAllV2 and ViewTaskAllsplitV3 also take
        /// a separate Sts string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskAllV1(string Status, int UserSno, string TaskVersion, string GrpCode);

        /// <summary>
        /// ViewTaskToday, ViewTaskTodayV1 and ViewTaskTodayV2 all share ViewTaskAllV1's parameter
        /// list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskAllV2(string Status, int UserSno, string Sts, string TaskVersion, string GrpCode);
        /*start 03042024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskToday(string Status, int UserSno, string TaskVersion, string GrpCode);
        /*End 03042024*/
        /*start new17062024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskTodayV1(string Status, int UserSno, string TaskVersion, string GrpCode);

        /*End new17062024*/

        /*start new19062024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskTodayV2(string Status, int UserSno, string TaskVersion, string GrpCode);
        /*End new19062024*/
        /*start new17062024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskAllsplitV3(string Status, int UserSno, string Sts, string TaskVersion, string GrpCode);
        /*End new17062024*/

        /*start new07092023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] UpdateTaskNew_Quick_Version1(string TaskNo, string TDSno, string TaskUpdatedSno, string TaskUSno, string TaskFrmUSno,
           string TrgetDate, string Remarks, string Sts, string TaskVersion, string GrpCode);
        /*End new07092023*/

        /*Start 03052024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] TaskComplete_OTP_Send(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno, string GrpCode);
        /*End 03052024*/
        /*Start 05052024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] TaskComplete_Checkc_OTP_pending(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno, string GrpCode);
        /*End 05052024*/
        /*Start 03052024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] TaskComplete_Verify_OTP(string TaskNo, string TaskUpdatedSno, string TaskToUSno, string TaskFrmUSno,string OTP, string GrpCode);
        /*End 03052024*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskNew_V(int TaskNo, string TaskVersion, string GrpCode);

        /// <summary>
        /// GetData_V is GetData with TaskVersion added, and GetSummary uses the same three
        /// parameters.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetData_V(string Where, string TaskVersion, string GrpCode);


        /*start new23102023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] GetSummary(string Where, string TaskVersion, string GrpCode);
        /*end new23102023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewTaskImageNew_V(string TaskNo, string TaskVersion, string GrpCode);

        /// <summary>
        /// Image bytes travel inside the request message. With WCF's default 65,536-byte receive
        /// quota, a larger image is rejected unless the binding raises that limit; the same applies
        /// to the other operations that take bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ITaskimageNew_V(string usersno, byte[] bytes, string TaskNo, string TaskVersion, string GrpCode);

        /// <summary>
        /// DeleteTaskNew_V identifies the task by TaskNo as a string, while ViewTaskNew_V takes
        /// TaskNo as an int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] DeleteTaskNew_V(string StrUsersno, string TaskNo, string TaskVersion, string GrpCode);

        /// <summary>
        /// SendtaskReminder, CurrentTaskReminder, CurrentTaskReminderPushNotification,
        /// InsertTaskTout and SendMailleave all share the same four parameters: valueleaveDS,
        /// Username, opt_Type and GrpCode.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] SendtaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode);

        /*start new11112023*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] CurrentTaskReminder(string valueleaveDS, string Username, string opt_Type, string GrpCode);
        /*end new11112023*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] CurrentTaskReminderPushNotification(string valueleaveDS, string Username, string opt_Type, string GrpCode);

        /// <summary>
        /// TaskNotification takes a single string value plus GrpCode.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] TaskNotification(string value, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskTout(string valueleaveDS, string Username, string opt_Type, string GrpCode);


        /// <summary>
        /// CommonInsert_V names its target through the Table and Flg strings, with values in COl1
        /// and COl2. CommonLoadData_V below selects through TableFlg, Va1 and Va2.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] CommonInsert_V(string MUSno, string SubUserName, string Table, string Flg, string PSNO, string COl1, string COl2, string TaskVersion, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] CommonLoadData_V(string MUSno, string TableFlg, string Va1, string Va2, string TaskVersion, string GrpCode);

        /// <summary>
        /// UpdateCrashReports_V1 adds OsType before GrpCode; the older operation stays available
        /// for clients that do not send it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] UpdateCrashReports_V(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string GrpCode);

        /*start new02102024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] UpdateCrashReports_V1(string CrashDetails, string CrashType, string CrashPage, string Usersno, string TaskVersion, string OsType, string GrpCode);
        /*end new02102024*/

        /*start 01072024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskimage(string usersno, byte[] bytes, string TaskNo, string GrpCode);

        /*end 01072024*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] SendMailTaskDetails_Cat(string Whereclasetask, string typeval, string GrpCode);


        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] SendMailleave(string valueleaveDS, string Username, string opt_Type, string GrpCode);

        /// <summary>
        /// UptoDate is a string, so the date format the implementation expects must be matched by
        /// the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] MoveToDataHistoryTable(string StrUsersno, string UptoDate, string GrpCode);

        /// <summary>
        /// QuikAction, QuikActionV1 and QuikActionAllV1 share one signature; only the
        /// implementation separates them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] QuikAction(string StrUsersno, string GrpCode);
        /*start new29052024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] QuikActionV1(string StrUsersno, string GrpCode);

        /*end new29052024*/
        /*start new09082024*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] QuikActionAllV1(string StrUsersno, string GrpCode);
        /*end new09082024*/

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] Report(string FrDate, string ToDate, string GrpCode);

        /// <summary>
        /// Getshift needs nothing but GrpCode.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] Getshift(string GrpCode);

        /// <summary>
        /// InsertUserProfile sends profile bytes and Remarks in one request; ViewUserProfile reads
        /// them back by USno.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertUserProfile(string USno, byte[] bytes, string Remarks, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ViewUserProfile(string USno, string GrpCode);

        /// <summary>
        /// This operation returns a plain string instead of a byte array.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        string GetNotifyMeaage(string StrDeviceID, string GrpCode);


        /// <summary>
        /// GetDataUsingDataContract is the only operation without a fault contract, so any fault it
        /// raises reaches clients untyped.
        /// </summary>
        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);


        /// <summary>
        /// SelectDT takes a query string and a type selector and returns its result as bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] SelectDT(string type, string StrQuery, string GrpCode);

        /// <summary>
        /// The Update_MsgNotify_ID and Update_NotificationMsgID operations return an int, not
        /// bytes; their variants add DviceID and ostype, or Delverydate, before GrpCode.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        int Update_MsgNotify_ID(string UserID, int USno, string MNID, string GrpCode);

        
        [OperationContract]
        [FaultContract(typeof(string))]
        int Update_MsgNotify_ID_WithDevice(string UserID, int USno, string MNID, string DviceID, string ostype, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        int Update_NotificationMsgID(string UserID, int USno, string MsgID, string Sts, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        int Update_NotificationMsgIDNew(string UserID, int USno, string MsgID, string Sts,String Delverydate, string GrpCode);


        


        /// <summary>
        /// The four Execute operations each take a query string and GrpCode. ExecuteNonQuery
        /// returns an int, ExecuteDataSet and ExecuteDataTable return bytes, and ExecuteScalar
        /// returns a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        int ExecuteNonQuery(string StrQry, string GrpCode);


        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ExecuteDataSet(string StrQry, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] ExecuteDataTable(string StrQry, string GrpCode);

        [OperationContract]
        [FaultContract(typeof(string))]
        string ExecuteScalar(string StrQry, string GrpCode);
        /// <summary>
        /// InsertTaskbasic carries only the core task fields. InsertTaskDetails adds MTask, remarks
        /// and image bytes, and InsertTaskDetails_Update further adds TaskSno, sts and DSno to
        /// identify the record being changed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskbasic(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub,
           string DTUsersno, string TaskVersion, string GrpCode);
        /*26022025*/
        /*Start 26022025*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskDetails(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes,string TaskVersion, string GrpCode);
        /*End 26022025*/
        /*End 26022025*/
        /*start new19042025*/
        [OperationContract]
        [FaultContract(typeof(string))]
        byte[] InsertTaskDetails_Update(string MUSno, string MAssignDate, string DTargetDate, string MTaskDate, string MTaskSub, string MTask, string DTUsersno, string Txtremarks, byte[] bytes, string TaskSno,string sts,
          string DSno, string TaskVersion, string GrpCode);
        /*End new19042025*/
       
        /*end 021223*/
        /*start 30042025*/
        [OperationContract]
        [FaultContract(typeof(string))]
        string TaskDetails_PDF(string USno, string TaskNo, string TaskVersion, string GrpCode);
        /*end 30042025*/
    }

    /// <summary>
    /// With DataContract, only members marked DataMember are serialized, so a new property stays
    /// off the wire until it is marked.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CompositeType
    {
        /// <summary>
        /// BoolValue and StringValue are the type's only serialized members; they travel under
        /// these names in both directions.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool BoolValue { get; set; }

        /// <summary>
        /// StringValue is a reference type, so it can arrive as null when a client omits it.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string StringValue { get; set; }
    }
}
