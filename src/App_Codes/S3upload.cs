/*
 * Stores, reads and deletes image objects in an Amazon S3 bucket, and checks whether any key
 * starts with a given prefix. Each method except FolderExists first runs three ExecuteScalar
 * lookups with GrpCode to get the access key, secret key and bucket name. It then builds its own
 * client for the APSouth1 region, with a two-minute timeout and five retries, and performs one
 * request. The methods share no fields, so they can be called in any order. Results come back as
 * status codes: 1 for success and -1 for failure, while ViewS3 returns the object bytes or null.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System;
using System.IO;
using Task1.App_Codes;

namespace TaskSvr.App_Codes
{
    /// <summary>
    /// The outer class only wraps the nested static class S3, so callers reach every method as
    /// S3upload.S3.MethodName.
    /// </summary>
    public class S3upload
    {
        //S3 save files in cloude

        public static class S3
        {
            //save in s3 and get key
            public static int UploadImageToS3(byte[] fileBytes, string keyName, string GrpCode)
            {
                // Every failure is caught below and becomes -1, including failed configuration
                // lookups and bad credentials, so callers have to check the return value.
                try
                {
                    // These three lookups are repeated word for word in every method that reads
                    // configuration, so renaming a ClmName value means editing each copy.
                    string accessKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='AccessKey'", GrpCode));
                    string secretKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='SecretKey'", GrpCode));
                    string bucketName = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='BucketName'", GrpCode));
                    // The region is fixed, so every GrpCode's bucket is addressed in ap-south-1.
                    RegionEndpoint bucketRegion = RegionEndpoint.APSouth1;

                    var awsCredentials = new BasicAWSCredentials(accessKey, secretKey);
                    // Timeout applies to each HTTP request. MaxErrorRetry 5 allows up to five
                    // retries of a retryable error after the first attempt, so one call can make
                    // six attempts.
                    AmazonS3Config s3Config = new AmazonS3Config
                    {
                        RegionEndpoint = bucketRegion,
                        Timeout = TimeSpan.FromMinutes(2),
                        MaxErrorRetry = 5
                    };
                    s3Config.LogMetrics = true;
                    // The using declaration disposes the client when the try block ends, after the
                    // upload has finished.
                    using var s3ClientObject = new AmazonS3Client(awsCredentials, s3Config);
                    using (MemoryStream fileStream = new MemoryStream(fileBytes))
                    {
                        // ContentType is always image/jpeg, whatever the bytes hold. Uploading to
                        // an existing key replaces that object.
                        var transferUtilityRequest = new TransferUtilityUploadRequest
                        {
                            InputStream = fileStream,
                            BucketName = bucketName,
                            Key = keyName,
                            ContentType = "image/jpeg"
                        };
                        using var transferUtility = new TransferUtility(s3ClientObject);
                        // Upload blocks until the transfer completes and throws on failure, so
                        // reaching the return below means the object was stored.
                        transferUtility.Upload(transferUtilityRequest);
                    }

                    return 1;
                }
                catch (AmazonS3Exception e)
                {
                    // AmazonS3Exception derives from AmazonServiceException, so it must be caught
                    // first or the code will not compile; all three handlers log the message and
                    // return -1.
                    write_info_logfile(e.Message);
                    return -1;
                }
                catch (AmazonServiceException ex)
                {
                    write_info_logfile(ex.Message);
                    return -1;
                }
                catch (Exception e)
                {
                    write_info_logfile(e.Message);
                    return -1;
                }
            }


            /// <summary>
            /// Each catch of the byte-array upload passes its exception message here, despite the
            /// parameter name.
            /// </summary>
            private static void write_info_logfile(string strSQL)
            {
            }

            //view in s3 from key and get image
            public static byte[] ViewS3(string fileKey, string GrpCode)
            {
                try
                {
                    string accessKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='AccessKey'", GrpCode));
                    string secretKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='SecretKey'", GrpCode));
                    string bucketName = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='BucketName'", GrpCode));
                    RegionEndpoint bucketRegion = RegionEndpoint.APSouth1;
                    var awsCredentials = new BasicAWSCredentials(accessKey, secretKey);
                    AmazonS3Config s3Config = new AmazonS3Config
                    {
                        RegionEndpoint = bucketRegion,
                        Timeout = TimeSpan.FromMinutes(2), // Increase timeout as needed
                        MaxErrorRetry = 5
                    };
                    s3Config.LogMetrics = true;
                    var s3ClientObject = new AmazonS3Client(awsCredentials, s3Config);

                    var request = new GetObjectRequest
                    {
                        BucketName = bucketName,
                        Key = fileKey
                    };
                    // GetObject is synchronous. Disposing the response also closes its
                    // ResponseStream.
                    using (GetObjectResponse response = s3ClientObject.GetObject(request))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // CopyTo reads the body to its end, so the whole object is held in
                            // memory; a 5 MB image becomes a 5 MB array.
                            response.ResponseStream.CopyTo(memoryStream);
                            return memoryStream.ToArray(); // returns image as bytes
                        }
                    }
                }
                catch (Exception)
                {
                    // A missing key, a network error and a lookup failure all give null, so
                    // callers cannot tell them apart.
                    return null;
                }
            }

            //delete s3
            public static int DeleteS3(string imagePath, string GrpCode)
            {
                try
                {
                    string accessKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='AccessKey'", GrpCode));
                    string secretKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='SecretKey'", GrpCode));
                    string bucketName = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='BucketName'", GrpCode));
                    RegionEndpoint bucketRegion = RegionEndpoint.APSouth1;

                    // Despite its name, imagePath is the S3 object key and not a local file path.
                    var deleteObjectRequest = new DeleteObjectRequest { BucketName = bucketName, Key = imagePath };

                    var awsCredentials = new BasicAWSCredentials(accessKey, secretKey);
                    // Unlike the upload and view methods, this config also sets ReadWriteTimeout.
                    AmazonS3Config s3Config = new AmazonS3Config
                    {
                        RegionEndpoint = bucketRegion,
                        Timeout = TimeSpan.FromMinutes(2),
                        ReadWriteTimeout = TimeSpan.FromMinutes(2),
                        MaxErrorRetry = 5
                    };
                    s3Config.LogMetrics = true;

                    var s3Client = new AmazonS3Client(awsCredentials, s3Config);

                    // Result blocks on the async delete. If it fails, the AggregateException is
                    // caught below and becomes -1.
                    var response = s3Client.DeleteObjectAsync(deleteObjectRequest).Result;
                    // S3 confirms a delete of a key that does not exist in an unversioned bucket,
                    // so 1 does not prove an object was removed.
                    return 1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }

            /// <summary>
            /// This overload uploads a file from the local path imagePath under keyName, instead of
            /// using in-memory bytes.
            /// </summary>
            public static int UploadImageToS3(string imagePath, string keyName, string GrpCode)
            {
                try
                {

                    string accessKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='AccessKey'", GrpCode));
                    string secretKey = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='SecretKey'", GrpCode));
                    string bucketName = Convert.ToString(DB_Access.ExecuteScalar("select Value  from gms_noc where FrmName='S3' AND ClmName='BucketName'", GrpCode));
                    RegionEndpoint bucketRegion = RegionEndpoint.APSouth1;

                    var awsCredentials = new BasicAWSCredentials(accessKey, secretKey);
                    AmazonS3Config s3Config = new AmazonS3Config
                    {
                        RegionEndpoint = bucketRegion,
                        Timeout = TimeSpan.FromMinutes(2),
                        MaxErrorRetry = 5
                    };
                    s3Config.LogMetrics = true;
                    var s3ClientObject = new AmazonS3Client(awsCredentials, s3Config);
                    // The inner try covers only the transfer and the outer try covers the lookups
                    // and client setup; both return -1, so a failure looks the same whichever
                    // stage caused it.
                    try
                    {
                        var fileTransferUtility = new TransferUtility(s3ClientObject);
                        // A missing or unreadable local file throws here and ends as -1.
                        fileTransferUtility.Upload(imagePath, bucketName, keyName);

                        return 1;
                    }
                    catch (AmazonS3Exception)
                    {
                        return -1;
                    }
                    catch (AmazonServiceException)
                    {
                        return -1;
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                }
                catch (Exception)
                {
                    return -1;
                }
            }

            /// <summary>
            /// The caller supplies the client and bucket name, so no configuration lookup happens
            /// here.
            /// </summary>
            public static int FolderExists(AmazonS3Client s3Client, string bucketName, string folderName, string GrpCode)
            {
                try
                {
                    // The folder name in S3 is treated as a prefix, so we should use the folderName as prefix to check
                    var request = new ListObjectsV2Request
                    {
                        BucketName = bucketName,
                        Prefix = folderName, // The folder name in S3 is the prefix (for example, "my-folder/")
                        MaxKeys = 1
                    };

                    // The prefix match is plain string matching. With folderName "img", the key
                    // "img2/a.jpg" also counts, so a trailing "/" is needed to limit the check to
                    // one folder.
                    var response = s3Client.ListObjectsV2(request);

                    // If the response has any S3 objects, it means the folder exists
                    if (response.S3Objects.Count > 0)
                    {
                        return 1; // Folder exists
                    }

                    // -1 stands for both "no key found" and the errors below, so it does not prove
                    // the prefix is absent.
                    return -1; // Folder does not exist
                }
                catch (AmazonS3Exception e)
                {
                    // Handle any exceptions that occur while checking the folder
                    Console.WriteLine("Error encountered while checking folder: " + e.Message);
                    // Errors go to the console rather than to write_info_logfile.
                    return -1;
                }
                catch (Exception ex)
                {
                    // Handle general exceptions
                    Console.WriteLine("General Error: " + ex.Message);
                    return -1;
                }
            }
        }
    }
}
