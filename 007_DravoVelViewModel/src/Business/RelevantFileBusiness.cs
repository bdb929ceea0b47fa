/*
 * Fetches document information for a set of paths and turns it into FileModel entities. The paths
 * go out in an AllDocReq through the same GetDocumentsInfo command the knowledge-base code uses.
 * The NUL-trimmed reply is parsed as a list of KnowledgeBaseItem and handed to
 * DataToEntityParser.ChatDataToFileModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;

namespace DravoVel.ViewModel.Business
{
    internal class RelevantFileBusiness
    {
        public static ObservableCollection<FileModel> GetFileModels(string[] docPaths)
        {
            // Null or empty input returns null without sending a request.
            if (docPaths == null || docPaths.Length < 1)
            {
                Logs.Log("RelevantFileBusiness GetFileModels Paths null");
                return null;
            }
            string resp = string.Empty;
            var req = JsonSerializeAssist.SerializeByJsonNet<AllDocReq>(new AllDocReq() { FileList = docPaths });
            Logs.Log($"RelevantFileBusiness GetFileModels Req: {req}");
            var result = MainServiceCommandControl.GetDocumentsInfo(ref resp, req);
            Logs.Log($"RelevantFileBusiness GetFileModels Resp: {resp.Trim('\0')}");
            if (result != ServiceCommandCode.Success)
            {
                return null;
            }
            var fileContent = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<List<KnowledgeBaseItem>>>(resp.TrimEnd('\0'));
            return DataToEntityParser.ChatDataToFileModel(fileContent?.Data);
        }
    }
}
