/*
 * Wraps static Database calls into site, area and base-station operations that keep a data row and
 * its tree node in step. Creating or copying a site builds a fresh monitor-object table name,
 * creates or empties that table, inserts the site row, reads the row back by SiteId and SubId to
 * get its database ID, and then inserts a SITE tree node. If the row insert fails, the table is
 * dropped. If the tree insert fails, the row and the table are both removed. Areas and base
 * stations follow the same insert, read back and link-to-parent pattern, without a table. The
 * three Delete...FromDatabase methods first find the element's tree node, and they delete only
 * when that node has no children.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using nms_database_lib;
using CmccLib.Cmcc;

namespace omc.src
{
    class DatabaseBusiness
    {

        //将当前工程树选中的SiteId的监测对象列表，保存到数据库中
        //@return 成功 true 失败 false
        public bool SaveSiteMonitorObjectTable(String tableName,MapLayer  mapLayer)
        {
             // A null layer fails before anything is read. An empty layer returns true, as long as
             // the master definition list is not empty, because the loop simply inserts nothing.
             if(mapLayer == null)
             {
                 return false;
             }

             // The full list of monitor-object definitions is loaded once and then handed to
             // FindMoidFromList for every object on the layer.
             List<Moid> moidList = Database.GetMoidAll();
             // Having no definitions at all counts as failure, even when the layer itself has no
             // objects.
             if(moidList == null || moidList.Count <= 0 )
             {
               
                 return false;
             }
             DataGridBusiness  dataGridHelper = new DataGridBusiness ();
             Moid moid = null;
             SiteMoid siteMoid = null;
             foreach (MonitorObject monitorObj in mapLayer.objects)
             {
                 if(monitorObj == null)
                     continue;

                 // An object whose Moid has no matching definition is skipped without notice, so
                 // the table can end up with fewer rows than the layer has objects.
                 moid = dataGridHelper.FindMoidFromList(moidList,monitorObj.Moid);
                 if(moid == null)
                     continue;

                 // The row is built entirely from the master definition's fields; the layer object
                 // only supplies the Moid used as the lookup key.
                 siteMoid = new SiteMoid(moid.Level,
                                   moid.Length, 
                                   moid.Readonly, 
                                   moid.Oid, 
                                   moid.Unit, 
                                   moid.Type,
                                   moid.Enname,
                                   moid.Cnname,
                                   moid.System);

                 Database.InsertSiteMoidItem(tableName,siteMoid);
             }
             
            // The result depends only on the two guards above, not on what each InsertSiteMoidItem
            // call reported.
            return true;
        }


        //创建某个站点的监测对象表
        //如果表已经存在，则清空表中的数据
        public void CreateSiteMonitorObjectTable(String tableName)
        {
           
            // A false from CreateSiteMoidTable is taken to mean the table is already there. The
            // method reports nothing back to its callers.
            if(!Database.CreateSiteMoidTable(tableName))
            {
                Database.DeleteSiteMoidTableItemAll(tableName);
            }
        }

        //删除单个站点下的监测对象表
        public void DeleteSiteMonitorObjectTable(String tableName)

        {
            // DeleteSiteFromDatabase calls this with site.TableName before it removes the site row
            // and the tree node.
            Database.DeleteSiteMoidTable(tableName);
        }

        /// <summary>
        /// 创建站点数据库时,根据siteName和siteId,产生站点对应的监测对象表名
        /// </summary>
        /// <param name="siteName">站点名称</param>
        /// <param name="siteId">站点Id</param>
        /// <param name="subId">子站点Id</param>
        /// <returns>对应的数据库中的TableName</returns>
        public String GetRepeaterTableNameBySiteId(string siteName,UInt32 siteId,byte subId)
        {
               // Spaces become the digit 0, other characters pass through unchanged, and a null
               // siteName throws here.
               siteName = siteName.Replace(" ","0");
               // SiteId is written as 8 uppercase hex digits, SubId as 2, and the current ticks as
               // at least 8. For example, name "A B", SiteId 3000012 and SubId 0 give
               // "A0B002DC6CC00_" followed by the ticks in hex. The ticks make names from separate
               // calls differ as long as the clock has moved.
               return string.Format("{0}{1:X8}{2:X2}_{3:X8}",siteName,siteId,subId,DateTime.Now.Ticks);

        }
        /// <summary>
        /// 创建site，并将site添加到数据库
        /// </summary>
        /// <param name="site">要添加的站点</param>
        /// <returns>成功?true:false</returns>
        public bool CreateSiteToDatabase(Site site)
        {
            Boolean result = false;
            /// 根据Site名称和Id，组合成监测对象表的名称
            string tableName = GetRepeaterTableNameBySiteId(site.SiteName,site.SiteId,site.SubId);
            if(string.IsNullOrEmpty(tableName))
            {
                return false;
            }
            // The name is written into the caller's Site, so SiteInsert stores it and the caller's
            // object carries it afterwards.
            site.TableName = tableName;

            ///创建站点的监测对象表
            CreateSiteMonitorObjectTable(tableName);
            // The table exists before the row is inserted, so a failed insert drops it again in
            // the else branch.
            result = Database.SiteInsert(site);
            if(result)
            {
                ///创建树状节点
                Site newSite = Database.GetSiteBySiteId(site.SiteId,site.SubId);
                // The row is read back to get newSite.ID, the row's database ID that the tree node
                // links to. If this read finds nothing, result stays true from SiteInsert and no
                // node is created.
                if(newSite != null)
                {
                    // For example, name "North", SiteId 3000012 and SubId 0 give
                    // "North(3000012-0)"; the ids are in decimal, unlike the hex used in the table
                    // name.
                    String nodeName = String.Format("{0}({1}-{2})",site.SiteName,site.SiteId,site.SubId);
                    // The site's PID becomes the node's parent.
                    Tree tree = new Tree((int)eTreeType.SITE,newSite.ID,site.PID,0,nodeName);
                    result = Database.InsertTreeElement(tree);
                    // Undoing both earlier steps keeps a site from existing without its tree node;
                    // the method then returns false.
                    if(!result)
                    {
                        /// 删除站点和对应的监测对象的表
                        Database.SiteDelete(site);
                        Database.DeleteSiteMoidTable(tableName);
                    }
                }
            }
            else
            {
                ///删除站点对应的监测对象的表
                Database.DeleteSiteMoidTable(tableName);
            }
            
            return result;
        }

        /// <summary>
        /// 批量增加站点时使用
        /// </summary>
        /// <param name="site"></param>
        /// <param name="tree"></param>
        /// <returns></returns>
        public bool CreateSiteToDatabase(Site site,Tree tree)
        {
            // CreateSiteDialog uses this overload for sub-sites. They share the main site's SiteId
            // and differ only in SubId, so the read-back by SiteId and SubId still finds the
            // single new row.
            Boolean result = false;
            /// 根据Site名称和Id，组合成监测对象表的名称
            string tableName = GetRepeaterTableNameBySiteId(site.SiteName, site.SiteId, site.SubId);
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }
            site.TableName = tableName;

            ///创建站点的监测对象表
            CreateSiteMonitorObjectTable(tableName);
            result = Database.SiteInsert(site);
            if (result)
            {
                //获取数据库中站点的ID
                Site newSite = Database.GetSiteBySiteId(site.SiteId, site.SubId);
                if (newSite != null)
                {
                    String nodeName = String.Format("{0}({1}-{2})", site.SiteName, site.SiteId, site.SubId);
                    // Batch variant: the parent node comes from the tree argument rather than
                    // site.PID; a failed tree insert is rolled back as in the single version.
                    Tree newTree = new Tree((int)eTreeType.SITE, newSite.ID, tree.ID, 0, nodeName);
                    result = Database.InsertTreeElement(newTree);
                    if (!result)
                    {
                        Database.SiteDelete(site);
                        Database.DeleteSiteMoidTable(tableName);
                    }
                }
            }
            else
            {
                // As in the single version, a failed row insert drops only the table that was just
                // created.
                Database.DeleteSiteMoidTable(tableName);
            }
            return result;
        }
        /// <summary>
        /// 按区域编码判断区域是否已存在
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public Boolean IsAreaInDatabaseByCode(Area area)
        {
            // The lookup uses area.AreaID, which holds the area code; the row ID is area.ID. Any
            // non-null result counts as present.
            Boolean result = true;
            Area newArea = Database.GetAreaByCode(area.AreaID);
            if(newArea == null)
            result = false;
            return result;
        }
        public Boolean IsAreaInDatabase(Area area)
        {
            // The match is on name only, so an area with a different code but the same name is
            // still reported as existing.
            Boolean result = true;
            Area newArea = Database.GetAreaByName(area.AreaName);
            if(newArea == null)
            result = false;
            return result;
        }
        public Boolean CreateAreaToDatabase(Area area,Area parent)
        {
            Boolean result = false;
            // The row goes in before the parent is checked, so a missing parent node leads to
            // deleting the row just added.
            result = Database.InsertArea(area);
            if (result)
            {
                //获取数据库中区域的ID
                Area newArea = Database.GetRegionByCodeName(area.AreaID, area.AreaName);
                // The new row is found again by code and name to get its ID. If it is not found,
                // result stays true and no node is created.
                if (newArea != null)
                {
                    ///获取父节点的ID
                    Tree parentTree = Database.GetTreeByID((int)eTreeType.ARE, parent.ID);
                    if(parentTree == null)
                    {
                        Database.DeleteArea(newArea);
                        return false;
                    }
                    // The parent link is the parent area's tree node ID, not the parent area's row
                    // ID.
                    Tree newTree = new Tree((int)eTreeType.ARE, newArea.ID, parentTree.ID, 0, newArea.AreaName);
                    result = Database.InsertTreeElement(newTree);
                    if (!result)
                    {
                        Database.DeleteArea(newArea);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 按名称判断BaseStat是否已存在
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public Boolean IsBtsInDatabaseByName(BaseStat element)
        {
            Boolean result = true;

            BaseStat newElement = Database.GetBaseStatByName(element.BaseStatName);
            if(newElement == null)
                result = false;
            return result;
        }
        public Boolean CreateBtsToDatabase(BaseStat element, Area parent)
        {
            Boolean result = false;
            result = Database.InsertBaseStat(element);
            if (result)
            {
                // The read-back uses the name alone, so a duplicate BaseStatName could return
                // another row; IsBtsInDatabaseByName lets callers check for this first.
                BaseStat newElement = Database.GetBaseStatByName(element.BaseStatName);
                if (newElement != null)
                {
                    ///获取父节点的ID
                    Tree parentTree = Database.GetTreeByID((int)eTreeType.ARE, parent.ID);
                    if (parentTree == null)
                    {
                        Database.DeleteBaseStat(newElement);
                        return false;
                    }
                    // Base stations hang under area nodes: the parent is looked up with type ARE,
                    // and the new node gets type BTS.
                    Tree newTree = new Tree((int)eTreeType.BTS, newElement.ID, parentTree.ID, 0, element.BaseStatName);
                    result = Database.InsertTreeElement(newTree);
                    if (!result)
                    {
                        Database.DeleteBaseStat(newElement);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 删除BTS
        /// </summary>
        /// <param name="bts"></param>
        /// <returns></returns>
        public bool DeleteBtsFromDatabase(BaseStat bts)
        {
            // The tree lookup uses the node type plus the element's row ID; with no node, nothing
            // is deleted and the result is false.
            Tree currentSelectedTree = Database.GetTreeByID((int)eTreeType.BTS, bts.ID);
            if (currentSelectedTree == null)
                return false;

            // A base station and its tree node are deleted only when the node has no children.
            if (!(Database.CheckHasChildrenByPID(currentSelectedTree.ID)))
            {
                Database.DeleteBaseStat(bts);
                // The node is removed by type and row ID here, while DeleteSiteFromDatabase
                // removes the Tree object it found.
                Database.DeleteTreeByID((int)eTreeType.BTS, bts.ID);
                return true;
            }
            return false;
        }


        //删除站点
        public Boolean DeleteSiteFromDatabase(Site site)
        {

            Tree currentSelectedTree = Database.GetTreeByID((int)eTreeType.SITE, site.ID);

            if (currentSelectedTree == null)
                return false;

            // A main site whose sub-sites were attached under its node is refused until those
            // sub-sites are gone.
            if (Database.CheckHasChildrenByPID(currentSelectedTree.ID))
            {
                return false;
            }

            // The order is table, then row, then node. True is returned once the children check
            // passes, whatever these three calls report.
            DeleteSiteMonitorObjectTable(site.TableName);
            Database.SiteDelete(site);
            Database.DeleteTreeById(currentSelectedTree);
            return true;

        }

        public bool DeleteAreaFromDatabase(Area area)
        {
            Tree currentSelectedTree = Database.GetTreeByID((int)eTreeType.ARE, area.ID);

            if (currentSelectedTree == null)
                return false;

            // Same rule as base stations: the area row and its tree node go only when childless.
            if (!(Database.CheckHasChildrenByPID(currentSelectedTree.ID)))
            {
                Database.DeleteArea(area);
                Database.DeleteTreeByID((int)eTreeType.ARE, area.ID);
                return true;
            }
            return false;
        }

        //复制站点：复制的时候，如果数据库中已经存在了监控对象表就需要重新创建一张新表
        /// </summary>
        /// <param name="site">要复制的站点</param>
        /// <returns>成功?true:false</returns>
        public Boolean CopySiteToDatabase(Site site)
        {
            ///判断站点的树节点是否存在,不存在就返回FALSE
            Tree currentSelectedTree = Database.GetTreeByID((int)eTreeType.SITE, site.ID);
            // Copying changes the passed-in site itself: SiteIndex, SiteId when the parse
            // succeeds, and TableName are overwritten before it is inserted as a new row.
            if (currentSelectedTree == null)
                return false;

            /// 开始执行复制
            Boolean result = false;

            //获取新的站点的ID值
            int newSiteIndex =  Database.GetSiteIndexByPid(site.AreaID);
            // The index is one more than GetSiteIndexByPid returns for site.AreaID, so 11 becomes
            // 12; CreateSiteDialog derives its preview index the same way.
            newSiteIndex++;
            //重新设置站点顺序索引
            site.SiteIndex = newSiteIndex;

            UInt32 newSiteID = 0;
            // New SiteId is the area code padded to 2 digits plus the index padded to 6, as the
            // create-site dialog numbers a site, e.g. area code 3 and index 12 give "03000012" =
            // 3000012. site.AreaID is the area's row ID, so the code is read from the area. If
            // this text does not parse as UInt32 the copy keeps the original SiteId.
            Area area = Database.GetAreaByID(site.AreaID);
            string newIDStr = String.Format("{0:D2}{1:D6}",(area != null) ? area.AreaID : site.AreaID,newSiteIndex);
            if (UInt32.TryParse(newIDStr, out newSiteID))
            {
                // SubId is left unchanged, so the copy keeps the source's SubId under the new
                // SiteId.
                site.SiteId = newSiteID;
            }
            /// 根据Site名称和Id，组合成监测对象表的名称
            string tableName = GetRepeaterTableNameBySiteId(site.SiteName, site.SiteId, site.SubId);
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }
            site.TableName = tableName;

            ///创建站点的监测对象表
            CreateSiteMonitorObjectTable(tableName);
            if (Database.SiteInsert(site))
            {
                //获取数据库中站点的ID
                Site newSite = Database.GetSiteBySiteId(site.SiteId, site.SubId);
                if (newSite != null)
                {
                    String nodeName = String.Format("{0}({1}-{2})", site.SiteName, site.SiteId, site.SubId);
                    // The parent is the source node's NodePID, so the copy sits beside the
                    // original rather than under it.
                    Tree tree = new Tree((int)eTreeType.SITE, newSite.ID, currentSelectedTree.NodePID, 0, nodeName);
                    result = Database.InsertTreeElement(tree);
                    // As in CreateSiteToDatabase, a failed tree insert removes the new row and table.
                    if (!result)
                    {
                        Database.SiteDelete(site);
                        Database.DeleteSiteMoidTable(tableName);
                    }
                }
            }
            else
            {
                Database.DeleteSiteMoidTable(tableName);
            }

            return result;
        }
        /// <summary>
        /// 判断BTS的树节点是否存在
        /// </summary>
        /// <param name="bts"></param>
        /// <returns></returns>
        public Boolean CopyBtsToDatabase(BaseStat bts)
        {
            // This only checks that the base station has a BTS node; nothing is written.
            Tree currentSelectedTree = Database.GetTreeByID((int)eTreeType.BTS, bts.ID);
            if (currentSelectedTree == null)
                return false;
            return true;
        }


        /// <summary>
        /// 通过SiteId 和 SubId 获取监测表计列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="subId"></param>
        /// <returns></returns>
        public List<SiteMoid> GetSiteMoidListByDatabase(UInt32 siteId, Byte subId)
        {
            // Null means either that no site has this SiteId and SubId or that the site has no
            // table name; callers cannot tell which.
            Site currentSite = Database.GetSiteBySiteId(siteId, subId);
            if (currentSite == null)
                return null;

            if (String.IsNullOrEmpty(currentSite.TableName))
                return null;

            return Database.GetSiteMoidAll(currentSite.TableName);

        }
        /// <summary>
        /// 获取当前选中的站点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Site GetCurrentSelectSiteById(Int32 id)
        {
            // This and the two methods below pass a row or node ID straight through to Database
            // and return its result.
            return Database.GetSiteById(id);
        }
        public Area GetCurrentSelectAreaById(Int32 id)
        {
            return Database.GetAreaByID(id);
        }
        public Tree GetCurrentSelectTreeById(Int32 id)
        {
            // This takes only the node ID, unlike GetTreeByID, which also needs the node type.
            return Database.GetTreeById(id);
        }

    }
}
