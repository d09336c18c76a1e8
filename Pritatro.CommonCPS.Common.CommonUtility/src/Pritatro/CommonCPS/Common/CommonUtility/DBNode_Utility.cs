/*
 * Works on a DBNode tree whose top-level Record children may hold RefSet children marked
 * IsForceLoadSet. SpliceForceLoadDBNodeIntoTopNode gathers the Record children of those marked
 * sets into one new RefSet per set name, and can detach the marked sets from their records.
 * GetTimeStamp_of_TopAndForceReferRecord calls it without detaching, so the server tree is left as
 * it was, and maps the UUID of each top-level or force-loaded record to its Timestamp.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public static class DBNode_Utility
    {
        /// <summary>
        /// Stitching DBNode that references the record.
        /// Connect different references of the same type to the same DBNode
        /// </summary>
        /// <param name="dbnode"></param>
        /// <param name="NeedRemoveAfterFound">Determine whether to remove all strongly referenced nodes from the original structure of dbnode after stitching them into other nodes</param>
        /// <returns>Node list after stitching</returns>
        public static List<DBNode> SpliceForceLoadDBNodeIntoTopNode(DBNode dbnode, bool NeedRemoveAfterFound = true)
        {
            // The result holds one new RefSet per distinct set name; for example, two records that
            // each carry a force-load set named Owner with one record inside give a single Owner
            // RefSet holding both records.
            var resultDBNode = new List<DBNode>();
            var accessRecordList = new List<Record>();
            // Only Record children of the given node are scanned; other node kinds are skipped.
            foreach (var item in dbnode.ChildNodesList)
            {
                if (item is Record)
                {
                    accessRecordList.Add((item as Record));
                }
            }

            foreach (var accessRecord in accessRecordList)
            {
                // Removal waits until the loop over ChildNodesList ends, because removing from a
                // List while enumerating it throws.
                var removeList = new List<DBNode>();
                foreach (var subNode in accessRecord.ChildNodesList)
                {
                    if (subNode is RefSet && (subNode as RefSet).IsForceLoadSet)
                    {
                        removeList.Add(subNode);
                        // Sets are matched by name against those built so far; a record reached
                        // through two sets is added twice, not deduplicated.
                        var topRefSetNode = resultDBNode.Where(rc => rc.Name == subNode.Name).FirstOrDefault();
                        if (topRefSetNode == null)
                        {
                            topRefSetNode = new RefSet();
                            topRefSetNode.ChildNodesList = new List<DBNode>();
                            topRefSetNode.Name = subNode.Name;
                            resultDBNode.Add(topRefSetNode);
                        }
                        foreach (var innerItem in subNode.ChildNodesList)
                        {
                            // Only Record children are moved over, and the spliced set holds
                            // references to the same Record objects.
                            if (innerItem is Record)
                            {
                                topRefSetNode.ChildNodesList.Add(innerItem);
                            }
                        }
                    }
                }

                if (NeedRemoveAfterFound)
                {
                    foreach (var removeItem in removeList)
                    {
                        accessRecord.ChildNodesList.Remove(removeItem);
                    }
                }
            }


            return resultDBNode;
        }

        /// <summary>
        /// Get the timestamp of all records at the top level of DBNode from the server and the referenced records
        /// </summary>
        /// <param name="topDbNode_FromServer"></param>
        /// <returns></returns>
        public static Dictionary<Guid, byte[]> GetTimeStamp_of_TopAndForceReferRecord(DBNode topDbNode_FromServer)
        {
            var resultDictionary = new Dictionary<Guid, byte[]>();

            if (topDbNode_FromServer != null &&
                topDbNode_FromServer.ChildNodesList != null &&
                topDbNode_FromServer.ChildNodesList.Count > 0)
            {
                foreach (var item in topDbNode_FromServer.ChildNodesList)
                {
                    // Assumes every top-level child is a Record whose UUID parses as a Guid, since
                    // Guid.Parse throws otherwise; the indexer overwrites, so a repeated UUID
                    // keeps the last timestamp seen.
                    resultDictionary[Guid.Parse(((item as Record).UUID))] = (item as Record).Timestamp;
                }

                // Passing false leaves the server tree intact, so the top records keep their
                // force-load sets.
                var topDbNodeList_FromServer = SpliceForceLoadDBNodeIntoTopNode(topDbNode_FromServer, false);
                if (topDbNodeList_FromServer != null && topDbNodeList_FromServer.Count > 0)
                {
                    // Every spliced RefSet is read here.
                    foreach (var refSetNode in topDbNodeList_FromServer)
                    {
                        var topForceRefer_FromServer = (refSetNode as RefSet).ChildNodesList;
                        foreach (var item in topForceRefer_FromServer)
                        {
                            resultDictionary[Guid.Parse(((item as Record).UUID))] = (item as Record).Timestamp;
                        }
                    }
                }
            }

            return resultDictionary;
        }

    }
}
