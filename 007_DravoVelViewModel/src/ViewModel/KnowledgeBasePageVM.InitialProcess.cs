/*
 * Adds local documents that the knowledge base lacks and refreshes the displayed list, while the
 * current directory's documents load in parallel. A background task asks KnowledgeBaseBusiness
 * which paths in _localDocumentCheckList exist for the current directory, adds each missing one,
 * and fetches info for the added paths. On the UI thread it appends that info to
 * _crruentKnowLedgeSource, sorts the first LedgeModelDataList of _localKnowLedgeList and refills
 * the source from it. The shared static _currentDirectoryInfo decides the relative path used
 * throughout.
 */
using System;
using System.IO;
using DravoVel.Model;
using System.Windows;
using System.Net.WebSockets;
using DravoVel.Communication;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.ViewModel;
using System.Collections.Generic;
using DravoVel.Model.Data;
using System.Windows.Controls;
using DravoVel.ViewModel.Business;
using System.Linq;
using System.Threading.Tasks;
using DravoVel.Framework;
using System.Collections.Concurrent;
namespace DravoVel.ViewModel.ViewModel
{
    public partial class KnowledgeBasePageVM : VMBase
    {
        private async Task InitalProcessDoucmnetAsync()
        {
            // Collects the target paths returned by AddDocument; the ForEach below runs
            // synchronously inside the task, so it is filled before GetDocumentsInfo reads it.
            List<string> list = new List<string>();
            var localDocTask = Task.Run(async() => {
                List<DravoVel.Model.Data.IsExistDocResp> docs = new List<DravoVel.Model.Data.IsExistDocResp>();
                // Case-insensitive full-path match: at the knowledge base root the relative path
                // is "", otherwise GetRelativePath supplies the subfolder.
                if (new DirectoryInfo(this.KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                {
                     docs= await KnowledgeBaseBusiness.IsExistDocumnetInKB(this._localDocumentCheckList, "");
                }
                else
                {
                     docs= await KnowledgeBaseBusiness.IsExistDocumnetInKB(this._localDocumentCheckList, GetRelativePath(_currentDirectoryInfo.FullName, this.KnowBaseDicPath));
                }
                if (docs !=null && docs.Count > 0)
                {
                    docs.ForEach(item =>
                    {
                        // Only entries whose Result is false are added; the rest are left
                        // untouched.
                        if (!item.Result)
                        {
                            List<KnowledgeBaseItem> localDocResult = new List<KnowledgeBaseItem>();
                            if (new DirectoryInfo(this.KnowBaseDicPath).FullName.Equals(_currentDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
                            {
                                localDocResult =KnowledgeBaseBusiness.AddDocument(new string[] { item.TargetPath },"");
                            }
                            else
                            {
                                localDocResult =KnowledgeBaseBusiness.AddDocument(new string[] { item.TargetPath }, GetRelativePath(_currentDirectoryInfo.FullName, this.KnowBaseDicPath));
                            }
                            if (localDocResult != null && localDocResult.Count > 0)
                            {
                                foreach(var val in localDocResult)
                                {
                                    list.Add(val.TargetPath);
                                }
                            }
                        }
                    });
                    var resultList = KnowledgeBaseBusiness.GetDocumentsInfo(list.ToArray());
                    if(resultList != null && resultList.Count > 0)
                    {
                        List<DravoVel.Model.Entity.KnowledgeModel> lst = resultList.ToList<DravoVel.Model.Entity.KnowledgeModel>();
                        // Without a running WPF Application the fetched info is not shown at all.
                        if (Application.Current != null)
                        {
                            // Invoke is synchronous, so the worker task does not finish until the
                            // collection changes and sort are done on the dispatcher thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                lst.ForEach(t => _crruentKnowLedgeSource.Add(t));
                                _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.Sort((p1, p2) =>
                                {
                                    // Comparing p2 to p1 orders descending: true sorts before
                                    // false, so directories come first.
                                    int dirCompare = p2.IsDirectoryType.CompareTo(p1.IsDirectoryType);
                                    if (dirCompare != 0)
                                        return dirCompare;

                                    int status1 = GetStatusPriority(p1.DocumentStatus);
                                    int status2 = GetStatusPriority(p2.DocumentStatus);
                                    // Higher GetStatusPriority values come first among items of
                                    // the same type.
                                    int statusCompare = status2.CompareTo(status1);
                                    if (statusCompare != 0)
                                        return statusCompare;

                                    // Final tie-break puts the newest edit date first; both dates
                                    // are parsed from strings on every comparison.
                                    return DateTime.Parse(p2.DocumentEditeDate).CompareTo(DateTime.Parse(p1.DocumentEditeDate));
                                });
                                // The displayed source is cleared and rebuilt so it follows the
                                // sorted order.
                                _crruentKnowLedgeSource.Clear();
                                _localKnowLedgeList.FirstOrDefault().LedgeModelDataList.ForEach(t => _crruentKnowLedgeSource.Add(t));
                            });
                        }
                    }
                }
            });
            // Started before awaiting, so it runs concurrently with localDocTask.
            var docsTasks = GetAllDocumentsTasks(KnowledgeBasePageVM._currentDirectoryInfo.FullName, true);
            // Completes only when both tasks finish; a fault in either surfaces here.
            await Task.WhenAll(localDocTask, docsTasks);
        }
    }
}
