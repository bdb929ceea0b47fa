/*
 * Sends the knowledge-base commands of MainServiceCommandControl: root-path, vectoring-time and
 * vectorization-switch settings, document listing and lookup, existence checks, and adding and
 * deleting documents and folders. Each method serializes a small request object to JSON, with
 * AllDocReq carrying file lists and a folder path for the document calls. On a Success code or a
 * non-blank reply, it trims NUL characters, deserializes a BaseResp wrapper and returns its Data,
 * sometimes mapped by DataToEntityParser. Failures return null or false, and the two void setters
 * only log them. The settings and listing methods catch every exception, while the existence,
 * document and folder calls let exceptions propagate.
 */
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.Business
{
    /// <summary>
    /// 知识库业务类
    /// </summary>
    internal class KnowledgeBaseBusiness
    {
        /// <summary>
        /// Returns false both on a non-Success code and when anything in the try block throws. The
        /// reply text is never inspected, so true means only that the command returned Success.
        /// </summary>
        public static bool SetKBRootPath(string path)
        {
            try
            {
                Logs.Log("KnowledgeBaseBusiness SetKBRootPath");
                string resp = string.Empty;
                string req = JsonSerializeAssist.SerializeByJsonNet<SetRootPathData>(new SetRootPathData() { RootKBPath = path });
                var result = MainServiceCommandControl.SetKBRootPath(ref resp, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness SetKBRootPath Failed: " + result.ToString());
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The request is an empty string, so the command is sent with no argument. Null comes back
        /// on a non-Success code, on an exception from the command call, or when the reply
        /// deserializes to null; otherwise Data is returned, which may itself be null.
        /// </summary>
        public static RootPathData GetKBRootPath()
        {
            string resp = string.Empty;
            string req = string.Empty;
            try
            {
                Logs.Log("KnowledgeBaseBusiness GetKBRootPath");
                var result = MainServiceCommandControl.GetKBRootPath(ref resp, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness GetKBRootPath Failed: " + result.ToString());
                    return null;
                }
            }
            catch 
            {
                return null;
            }
            // Trim removes NUL characters from both ends of the reply, unlike the TrimEnd used in
            // the listing methods.
            BaseResp<RootPathData> response = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<RootPathData>>(resp.Trim('\0'));
            if (response == null)
            {
                return null;
            }
            else
            {
                return response.Data;
            }
        }

        /// <summary>
        /// The begin and end strings are sent as given, with no format or ordering check. Nothing
        /// is returned: a non-Success code is only logged, and an exception is discarded silently
        /// by the empty catch.
        /// </summary>
        public static void SetKBVectoringTime(string startTime, string endTime)
        {
            try
            {
                Logs.Log("KnowledgeBaseBusiness SetKBVectoringTime");
                string resp = string.Empty;
                string req = JsonSerializeAssist.SerializeByJsonNet<VectorTime>(new VectorTime() { Begin = startTime, End = endTime });
                var result = MainServiceCommandControl.SetKBVectoringTime(ref resp, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness SetKBVectorizationStatus Failed: " + result.ToString());
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Follows the same steps as GetKBRootPath: an empty request, null on a failed code or an
        /// exception from the command, and otherwise the Data of a BaseResp&lt;VectorTime&gt;
        /// parsed from the NUL-trimmed reply.
        /// </summary>
        public static VectorTime GetKBVectoringTime()
        {
            string resp = string.Empty;
            string req = string.Empty;
            try
            {
                Logs.Log("KnowledgeBaseBusiness GetKBVectoringTime");
                var result = MainServiceCommandControl.GetKBVectoringTime(ref resp, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness SetKBVectorizationStatus Failed: " + result.ToString());
                    return null;
                }
            }
            catch
            {
                return null;
            }
            BaseResp<VectorTime> response = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<VectorTime>>(resp.Trim('\0'));
            if (response == null)
            {
                return null;
            }
            else
            {
                return response.Data;
            }
        }

        /// <summary>
        /// The flag is sent as Status. A non-Success code is logged, an exception is swallowed, and
        /// the caller gets no result either way.
        /// </summary>
        public static void SetKBVectorizationStatus(bool status)
        {
            try
            {
                Logs.Log("KnowledgeBaseBusiness SetKBVectorizationStatus");
                string resp = string.Empty;
                string req = JsonSerializeAssist.SerializeByJsonNet<VectorStatus>(new VectorStatus() { Status = status });
                var result = MainServiceCommandControl.SetKBVectorizationStatus(ref resp, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness SetKBVectorizationStatus Failed: " + result.ToString());
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// 获取知识库里的所有文件
        /// </summary>
        /// <returns></returns>
        public static async Task<List<KnowledgeModel>> GetAllDocuments(string folderPath = "")
        {
            try
            {
                Logs.Log("KnowledgeBaseBusiness GetAllDocuments");
                // An empty folderPath, the default, is sent as is.
                var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FolderPath = folderPath });
                string message = await MainServiceCommandControl.GetAllDocuments(req);
                if (string.IsNullOrWhiteSpace(message))
                {
                    Logs.Log("KnowledgeBaseBusiness GetAllDocuments Failed");
                    return null;
                }
                // Only trailing NULs are stripped here; the whole reply is then logged.
                string data = message.TrimEnd('\0');
                Logs.Log("KnowledgeBaseBusiness GetAllDocuments Data: " + data);
                var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<KnowledgeBaseResp>>(data);
                if (resp == null)
                {
                    return null;
                }
                // Only the wrapper is null-checked; its Data goes to the parser as is.
                return DataToEntityParser.KnowledgeBaseDatasToKnowledgeModels(resp.Data);
            }
            catch 
            {
                // Any exception from serialization, the command or parsing ends in null, the same
                // value returned for a blank reply.
                return null;
            }
        }
        /// <summary>
        /// 获取文档信息
        /// </summary>
        /// <param name="docPahts"></param>
        /// <returns>知识点完整数据</returns>
        public static ObservableCollection<KnowledgeModel> GetDocumentsInfo(string[] docPahts)
        {
            try
            {
                Logs.Log("KnowledgeBaseBusiness GetDocumentsInfo");
                string message = string.Empty;

                // Only FileList is set, so FolderPath is left unset in this request.
                var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FileList = docPahts });

                // This is a blocking ref-out call, and the text written into message is used only
                // after a Success code.
                var result = MainServiceCommandControl.GetDocumentsInfo(ref message, req);
                if (result != ServiceCommandCode.Success)
                {
                    Logs.Log("KnowledgeBaseBusiness GetDocumentsInfo Failed: " + result.ToString());
                    return null;
                }
                string data = message.TrimEnd('\0');
                Logs.Log("KnowledgeBaseBusiness GetDocumentsInfo Data: " + data);
                var resp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>(data);
                if (resp == null)
                {
                    return null;
                }
                // Unlike GetAllDocuments, the reply is a flat list of KnowledgeBaseItem and goes
                // through NewKnowledgeBaseDatasToKnowledgeModels into an ObservableCollection.
                return DataToEntityParser.NewKnowledgeBaseDatasToKnowledgeModels(resp.Data);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 判断是否存在知识库中
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        public static async Task<List<IsExistDocResp>> IsExistDocumnetInKB(string[] docPaths, string folderPath = "")
        {
            Logs.Log("KnowledgeBaseBusiness IsExistDocumnetInKB");
            // A null or empty path array returns null before any request is built, the same value
            // a blank reply gives.
            if (docPaths == null || docPaths.Length < 1)
            {
                return null;
            }
            var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FileList = docPaths, FolderPath = folderPath});
            Logs.Log($"{nameof(KnowledgeBaseBusiness)} IsExistDocumnetInKB Req: {req}");
            string resp = await MainServiceCommandControl.IsDocsExistAsync(req);
            Logs.Log($"{nameof(KnowledgeBaseBusiness)} IsExistDocumnetInKB Resp: {resp.Trim('\0')}");
            if (string.IsNullOrWhiteSpace(resp))
            {
                return null;
            }
            // The ?. gives null when deserialization returns null; otherwise Data is returned as
            // parsed.
            return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<IsExistDocResp>>>(resp.TrimEnd('\0'))?.Data;
        }

        /// <summary>
        /// 添加文档
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<KnowledgeBaseItem> AddDocument(string[] docPaths, string folderPath = "")
        {
            Logs.Log("KnowledgeBaseBusiness AddDocument");
            // Uses the same empty-input rule as IsExistDocumnetInKB. There is no exception
            // handling, so a throwing command or parse reaches the caller.
            if (docPaths == null || docPaths.Length < 1)
            {
                return null;
            }
            string resp = string.Empty;
            var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FileList = docPaths, FolderPath = folderPath });
            Logs.Log($"KnowledgeBaseBusiness AddDocument Req: {req}");
            var result = MainServiceCommandControl.CreateDocs(ref resp, req);
            // The reply is logged before the code is checked, so a failed call also leaves its
            // reply text in the log.
            Logs.Log($"KnowledgeBaseBusiness AddDocument Resp: {resp.Trim('\0')}");
            if (result != ServiceCommandCode.Success)
            {
                return null;
            }
            // Returns raw KnowledgeBaseItem data rather than the entities GetDocumentsInfo builds.
            return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>(resp.Trim('\0'))?.Data;
        }

        /// <summary>
        /// 删除文档
        /// </summary>
        /// <param name="path"></param>
        public static List<DeleteDocResp> DeleteDocument(string[] docPaths)
        {
            Logs.Log("KnowledgeBaseBusiness DeleteDocument");
            if (docPaths == null || docPaths.Length < 1)
            {
                return null;
            }
            string resp = string.Empty;
            // Deletion sends only FileList, with no folder path, and neither the request nor the
            // reply is logged.
            var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FileList = docPaths });
            var result = MainServiceCommandControl.DeleteDocs(ref resp, req);
            if (result != ServiceCommandCode.Success)
            {
                return null;
            }
            return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<DeleteDocResp>>>(resp.Trim('\0'))?.Data;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="folderPath"></param>
        public static CreateFolderResp AddFolder(string folderPath)
        {
            Logs.Log("KnowledgeBaseBusiness AddFolder");
            // A blank or whitespace folder path is rejected locally and logged as a parameter
            // error, so the command is never sent for it.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                Logs.Log("KnowledgeBaseBusiness AddFolder Parameter error");
                return null;
            }
            string resp = string.Empty;
            var req = JsonSerializeAssist.SerializeByJsonNet<CreateFolderReq>(new CreateFolderReq() { FolderPath = folderPath });
            Logs.Log($"KnowledgeBaseBusiness AddFolder Req: {req}");
            var result = MainServiceCommandControl.CreateFolder(ref resp, req);
            Logs.Log($"KnowledgeBaseBusiness AddFolder Resp: {resp.Trim('\0')}");
            if (result != ServiceCommandCode.Success)
            {
                return null;
            }
            // Null comes from either a failed code or a reply that deserializes to null, and
            // callers cannot tell the two apart.
            return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<CreateFolderResp>>(resp.Trim('\0'))?.Data;
        }

        /// <summary>
        /// 删除文档夹
        /// </summary>
        /// <param name="folderPath"></param>
        public static DeleteFolderResp DeleteFolder(string folderPath)
        {
            Logs.Log("KnowledgeBaseBusiness DeleteFolder");
            // Uses the same guard as AddFolder.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                Logs.Log("KnowledgeBaseBusiness DeleteFolder Parameter error");
                return null;
            }
            string resp = string.Empty;
            var req = JsonSerializeAssist.SerializeByJsonNet<DeleteFolderReq>(new DeleteFolderReq() { FolderPath = folderPath });
            Logs.Log($"KnowledgeBaseBusiness DeleteFolder Req: {req}");
            var result = MainServiceCommandControl.DeleteFolder(ref resp, req);
            Logs.Log($"KnowledgeBaseBusiness DeleteFolder Resp: {resp.Trim('\0')}");
            if (result != ServiceCommandCode.Success)
            {
                return null;
            }
            // Parses the reply the same way as AddFolder, typed as DeleteFolderResp.
            return JsonSerializeAssist.DeserializeByJsonNet<BaseResp<DeleteFolderResp>>(resp.Trim('\0'))?.Data;
        }
    }
}
