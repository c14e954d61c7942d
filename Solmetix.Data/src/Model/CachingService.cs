/*
 * Builds an in-memory cache of print-project assets when constructed, then answers lookups from
 * it. The sources are the master database, an optional metadata database, local .psDb files and
 * tab-separated text resources embedded in the assembly. The assets cached are fixed project and
 * art category trees, shapes, headlines, palettes, project classifications, types, layouts,
 * paperstocks, guides and art and project collections. The constructor runs the Setup methods in a
 * fixed order because later ones search lists filled by earlier ones. Most getters return copies
 * made with each asset type's copy constructor; a few return the cached objects. Row lists from
 * FetchList carry the numeric database id first and the Guid or attribute key second.
 */
namespace Solmetix.Data.Model
{
    using Solmetix.Common.Data;
    using Solmetix.Common.Utilities;
    using Solmetix.PrintShop.Resources;
    using Solmetix.PrintShop.SKUs;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal class CachingService
    {
        /// <summary>
        /// Database that every master-side Setup query runs against; the constructor assigns it
        /// before calling any Setup method, and all of them depend on that order.
        /// </summary>
        private Database sourceDb;

        /// <summary>
        /// Maps each art collection Guid to its numeric aId in the metadata database.
        /// SetupArtCollections fills it and uses it to turn the local and online Guid lists into
        /// comma-separated aId strings.
        /// </summary>
        private Dictionary<Guid, long> artCollectionIds;

        /// <summary>
        /// Project-collection counterpart of artCollectionIds, filled and used the same way by
        /// SetupProjectCollections.
        /// </summary>
        private Dictionary<Guid, long> projectCollectionIds;

        /// <summary>
        /// Project classifications with their description and three boolean flags filled in.
        /// SetupProjectClassificationHierarchy looks up each graph's starting classification here,
        /// so this list must be filled first.
        /// </summary>
        private List<Asset> ProjectClassifications;

        /// <summary>
        /// Guids of art collections reached from the LatestArtCollections asset whose friendly name
        /// equals SKU.SProductTitle_FS. Guids that also occur in localArtCollections are removed
        /// from it.
        /// </summary>
        private List<Guid> onlineArtCollections;

        /// <summary>
        /// Project-collection counterpart of onlineArtCollections, reached from the
        /// LatestProjectCollections asset and trimmed of local Guids in the same way.
        /// </summary>
        private List<Guid> onlineProjectCollections;

        /// <summary>
        /// Maps an art collection Guid to the full path of every local .psDb file holding it. A
        /// collection found in two files keeps both paths, in directory listing order. Stays null
        /// when no local content path is available.
        /// </summary>
        private Dictionary<Guid, List<String>> localArtCollections;

        /// <summary>
        /// Same map as localArtCollections but for project collections; it is filled in the same
        /// pass over the local files.
        /// </summary>
        private Dictionary<Guid, List<String>> localProjectCollections;

        /// <summary>
        /// Guide list assets from the master database. After SetupGuideLists this list is not null;
        /// it is empty when the query returns null.
        /// </summary>
        private List<Asset> _guideLists;

        /// <summary>
        /// Headline assets from the database or, when the query yields null or nothing, parsed from
        /// the embedded Headlines.txt.
        /// </summary>
        private List<Asset> Headlines;

        /// <summary>
        /// Palette assets from the database or, when the query yields null or nothing, grouped from
        /// the rows of the embedded Palettes.txt.
        /// </summary>
        private List<Asset> Palettes;

        /// <summary>
        /// Paperstock assets exactly as SearchService returns them; no text resource backs this
        /// list up.
        /// </summary>
        private List<Asset> Paperstocks;

        private List<Asset> Guides;

        private List<Asset> GuideLines;

        /// <summary>
        /// Guids of art and project collection assets present in the standard thumbnail database,
        /// or null when that database is not open. Other classes in the assembly read it directly.
        /// </summary>
        internal List<Guid> StandardThumbs;

        /// <summary>
        /// Same query result as StandardThumbs, taken from the deluxe thumbnail database, and null
        /// in the same case.
        /// </summary>
        internal List<Guid> DeluxeThumbs;

        /// <summary>
        /// Same query result as StandardThumbs, taken from the pro thumbnail database, and null in
        /// the same case.
        /// </summary>
        internal List<Guid> ProThumbs;

        /// <summary>
        /// Art collection assets from the metadata database, or from Collections.txt when metadata
        /// yields none. Reloaded on demand whenever it is found null or empty.
        /// </summary>
        private List<Asset> artCollections;

        /// <summary>
        /// Project collection assets from the metadata database. They become an empty list when
        /// nothing can be loaded.
        /// </summary>
        private List<Asset> projectCollections;

        private List<Asset> LayoutLists;

        private List<Asset> PaperstockLists;

        /// <summary>
        /// Art category tree built once from NewCatNewSubcat.txt, three levels deep: the
        /// supercollection root, its categories, and their subcategories.
        /// </summary>
        private ArtSuperCollectionAsset ArtCategoryTree;

        private List<Asset> FacetLayouts;

        private List<Asset> LayoutStyles;

        private List<Asset> ProjectTypes;

        private List<Asset> Shapes;

        /// <summary>
        /// Fixed project category tree built in code. Its root holds three categories, each with
        /// its subcategories.
        /// </summary>
        private ProjectSuperCollectionAsset projectSuperCollection;

        /// <summary>
        /// One tree per project classification, rooted at a classification copy. A tree's index
        /// here is meant to match the position of its graph in the order graphs first appear in the
        /// arc query.
        /// </summary>
        private List<Asset> projClassHierarchies;

        /// <summary>
        /// Comma-separated numeric aIds of art collections found locally, such as "12,40". It is an
        /// empty string when none match and stays null when the metadata database is absent.
        /// </summary>
        private string localArtCollectionAssetIds;

        private string localProjectCollectionAssetIds;

        /// <summary>
        /// Comma-separated numeric aIds of the online art collections left after local ones are
        /// removed. It is empty or null under the same rules as the local string.
        /// </summary>
        private string onlineArtCollectionAssetIds;

        private string onlineProjectCollectionAssetIds;

        #region main

        /// <summary>
        /// Builds a brush asset from the embedded DefaultImgBrush.png bytes. The asset Guid is
        /// fixed, so each call yields an asset with the same identity. Width and height are set to
        /// 256 rather than read from the image data. When the resource lookup gives null, the out
        /// value is null and MissingResource is returned.
        /// </summary>
        internal ErrorCode GetDefaultImageBrush(out RasterImageAsset ria)
        {
            byte[] bits = DataModelSupport.FindByteStreamItemInAssembly("DefaultImgBrush.png");
            if (bits != null)
            {
                Guid assetId = new Guid("81DDFC01-7176-45c6-917A-245DEE7B8637");
                ria = new RasterImageAsset(assetId);

                // The same byte array serves as both the stored blob and the render blob, and Size
                // below is its length in bytes.
                ria.Blob = bits;
                ria.RenderBlob = bits;
                ria.OriginalFilename = "DefaultImgBrush.png";
                ria.LastUsed = 0;
                ria.ImageWidth = 256;
                ria.ImageHeight = 256;
                ria.ImageFormat = EnumImageFormat.Png;
                ria.ImageType = EnumImageType.Brush;
                ria.ImageUnit = EnumMeasurementUnit.Pixels;
                ria.Size = bits.Length;

                ria.FriendlyName = "Default Image Brush";

                // OriginalSize is built from the two dimensions just assigned, so it is always 256
                // by 256 here.
                ria.OriginalSize = new Size(ria.ImageWidth, ria.ImageHeight);

                return ErrorCode.OK;
            }
            else
            {
                ria = null;
                return ErrorCode.MissingResource;
            }
        }

        /// <summary>
        /// Scans the rows for the first one whose element 0 equals the numeric asset id and element
        /// 1 equals the attribute key, and returns element 2 cast to T. Rows come from queries that
        /// select asset, key and value in that order. Both ids must be boxed longs for the casts to
        /// work. Example: rows (7,3,"x") and (8,3,"y") with Id 8 and key 3 give "y".
        /// </summary>
        internal static T getListListObjAttr<T>(ref List<List<object>> llo, long Id, long key)
        {
            if (llo != null)
            {
                foreach (List<object> lo in llo)
                {
                    long assetId = (long)lo[0];
                    long loKey = (long)lo[1];
                    if (assetId == Id && loKey == key)
                    {
                        return (T)lo[2];
                    }
                }
            }
            // A null list or a missing row yields default(T): null for strings, false for bools, 0
            // for numbers. An absent attribute therefore cannot be told apart from a stored
            // default.
            return default(T);
        }

        /// <summary>
        /// Returns the first row whose element at index is a Guid equal to term, or null if none
        /// matches. Callers pass index 1 on rows from aId, aAsset queries to recover an asset's
        /// numeric id from its Guid. The list itself must not be null.
        /// </summary>
        internal static List<object> FindListObjByAssetGuid(ref List<List<object>> llo, int index, Guid term)
        {
            foreach (List<object> lo in llo)
            {
                // The exact type test lets rows whose column holds some other value type be
                // skipped before the unboxing cast.
                if (0 <= index && index <= lo.Count && typeof(Guid) == lo[index].GetType() && (Guid)lo[index] == term)
                {
                    return lo;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the ProjectClassification children of the single classification collection asset.
        /// It then fetches their description and three boolean flags in two batched queries keyed
        /// by numeric id, and joins the results in memory. When the child query returns null,
        /// ProjectClassifications is left unassigned.
        /// </summary>
        internal void SetupProjectClassifications()
        {
            // The empty string passed as the last argument goes straight to
            // getSingleAssetIdByType; the collection found here is the parent whose children are
            // loaded next.
            Guid projectClassificationCollectionId = SearchService.getSingleAssetIdByType(this.sourceDb, EnumAssetType.ProjectClassificationCollection, "");
            List<List<object>> AssetIds;
            List<Asset> projectClassificationAssets = SearchService.GetGenericChildAssets(this.sourceDb, projectClassificationCollectionId, EnumAssetType.ProjectClassification, out AssetIds);
            if (null != projectClassificationAssets)
            {
                // The numeric ids in AssetIds become the text placed inside both IN clauses below,
                // so only attributes of these classifications are fetched.
                StringBuilder sb = DataModelSupport.BuildAssetIdList<long>(ref AssetIds);
                string assets = sb.ToString();

                List<List<object>> DescriptionAttr;
                // Description is stored as a text attribute, so it comes from AssetTextAttrs. The
                // selected column order (asset, key, value) is what getListListObjAttr expects.
                String sql = "SELECT ataAsset, ataKey, ataValue FROM AssetTextAttrs WHERE ataKey = " + (int)EnumAssetAttributeType.Description + " AND ataAsset IN ( " + assets + " );";
                this.sourceDb.FetchList(sql, out DescriptionAttr);

                List<List<object>> BooleanAttrs;
                sql = "SELECT abaAsset, abaKey, abaValue FROM AssetBooleanAttrs WHERE abaKey IN ( " +
                    (int)EnumAssetAttributeType.MatchesProjectType + "," +
                    (int)EnumAssetAttributeType.SupportsBlankCreation + "," +
                    (int)EnumAssetAttributeType.SupportsTemplateCreation +
                    " ) AND abaAsset IN ( " + assets + " );";

                this.sourceDb.FetchList(sql, out BooleanAttrs);

                ProjectClassifications = new List<Asset>();
                // The loop casts every returned asset to ProjectClassificationAsset, so the child
                // query must return only that type.
                foreach (ProjectClassificationAsset ca in projectClassificationAssets)
                {
                    // A classification whose Guid has no row in AssetIds cannot be given its
                    // numeric id and is left out of ProjectClassifications entirely.
                    List<object> lo = FindListObjByAssetGuid(ref AssetIds, 1, ca.Id);
                    if (lo != null)
                    {
                        long AssetId = (long)lo[0];
                        // A classification with no description row gets null, and each missing
                        // boolean flag becomes false.
                        ca.Description = getListListObjAttr<String>(ref DescriptionAttr, AssetId, (long)EnumAssetAttributeType.Description);
                        ca.MatchesProjectType = getListListObjAttr<bool>(ref BooleanAttrs, AssetId, (long)EnumAssetAttributeType.MatchesProjectType);
                        ca.SupportsBlankCreation = getListListObjAttr<bool>(ref BooleanAttrs, AssetId, (long)EnumAssetAttributeType.SupportsBlankCreation);
                        ca.SupportsTemplateCreation = getListListObjAttr<bool>(ref BooleanAttrs, AssetId, (long)EnumAssetAttributeType.SupportsTemplateCreation);
                        ProjectClassifications.Add(ca);
                    }
                }
            }
        }

        /// <summary>
        /// Parses a trimmed AARRGGBB hex string, two digits per channel, into alpha, red, green and
        /// blue bytes in that order. Example: "FF336699" gives alpha 255, red 51, green 102, blue
        /// 153. A string shorter than eight characters makes Substring throw, and a non-hex digit
        /// makes byte.Parse throw.
        /// </summary>
        private SolidColorBrushData DecodeColor(string argb)
        {
            string hex = argb.Trim();
            byte alpha = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte red = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte green = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte blue = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            SolidColorBrushData result = new SolidColorBrushData(alpha, red, green, blue);
            return result;
        }

        /// <summary>
        /// Keeps the database headlines when there is at least one. Otherwise it starts a new empty
        /// list and parses the tab-separated Headlines.txt resource, one headline per line after
        /// the header row. A line that fails any parse is logged and skipped while the rest
        /// continue.
        /// </summary>
        private void SetupHeadlines()
        {
            this.Headlines = SearchService.GetHeadlines(this.sourceDb, EnumAssetType.TextHeadline);

            if (this.Headlines != null)
            {
                if (0 < this.Headlines.Count)
                {
                    return;
                }
            }

            // The list is replaced rather than reused, so a non-null but empty database result is
            // discarded before the text rows are added.
            this.Headlines = new List<Asset>();

            string contents = DataModelSupport.FindStringItemInAssembly("Headlines.txt");

            StringReader stream = new StringReader(contents);

            // The first line read is the header; only the lines after it are parsed.
            bool firstLine = true;
            for (; ; )
            {
                string line = stream.ReadLine();
                if (null == line)
                {
                    break;
                }

                // The first line is the header.
                if (firstLine)
                {
                    firstLine = false;
                }
                else
                {
                    char[] delimiters = { '\t' };
                    // Split keeps empty fields, so column positions stay fixed when a field is
                    // blank. A blank numeric field then fails its parse, which skips that line.
                    string[] columns = line.Split(delimiters);

                    try
                    {
                        // Each line needs at least 42 columns, since the highest index read is 41.
                        // A shorter line throws IndexOutOfRangeException and is skipped by the
                        // catch below. Columns 15 to 18 are never read.
                        string id = columns[0].Trim();
                        Guid lastAssetId = Guid.Empty;
                        lastAssetId = new Guid(id);
                        TextHeadlineAsset ha = new TextHeadlineAsset(lastAssetId);

                        ha.FriendlyName = columns[1].Trim();

                        // double.Parse uses the current culture, so the decimal separators in the
                        // resource must match the culture the process runs under, or the line is
                        // skipped.
                        double dblX = double.Parse(columns[2].Trim());
                        double dblY = double.Parse(columns[3].Trim());
                        // The clip rectangle takes its origin from columns 2 and 3 and its width
                        // and height from columns 4 and 5.
                        ha.Clip = new RectData();
                        ha.Clip.Point = new PointData(dblX, dblY);
                        ha.Clip.Width = double.Parse(columns[4].Trim());
                        ha.Clip.Height = double.Parse(columns[5].Trim());

                        // Columns 6 to 8 give the camera position and columns 9 to 11 the look-at
                        // point, each in x, y, z order.
                        dblX = double.Parse(columns[6].Trim());
                        dblY = double.Parse(columns[7].Trim());
                        double dblZ = double.Parse(columns[8].Trim());
                        ha.CameraPosition = new Point3dData(dblX, dblY, dblZ);

                        dblX = double.Parse(columns[9].Trim());
                        dblY = double.Parse(columns[10].Trim());
                        dblZ = double.Parse(columns[11].Trim());
                        ha.CameraLookAt = new Point3dData(dblX, dblY, dblZ);

                        ha.CameraFieldOfView = double.Parse(columns[12].Trim());
                        ha.TextRotation = double.Parse(columns[13].Trim());

                        ha.TextDepth = double.Parse(columns[14].Trim());

                        // Bulge 1 takes its multiplier and center from columns 19 to 21 but its
                        // width from column 37. Bulge 2 uses columns 34 to 36 and width column 38,
                        // so the width columns sit together after both centers.
                        ha.Bulge1Multiplier = double.Parse(columns[19].Trim());
                        dblX = double.Parse(columns[20].Trim());
                        dblY = double.Parse(columns[21].Trim());
                        ha.Bulge1Center = new PointData(dblX, dblY);
                        ha.Bulge1Width = double.Parse(columns[37].Trim());

                        // Column 22 is read between the two bulge groups and stored as
                        // RandomPerCharDisplacement.
                        ha.RandomPerCharDisplacement = double.Parse(columns[22].Trim());

                        // Each color column goes through DecodeColor, so every color field must be
                        // an eight-digit AARRGGBB value or the whole line is dropped.
                        ha.DepthMaterialColor1 = this.DecodeColor(columns[23].Trim());
                        ha.DepthMaterialColor2 = this.DecodeColor(columns[24].Trim());
                        ha.DepthMaterialValue = double.Parse(columns[25].Trim());

                        ha.FaceMaterialColor1 = this.DecodeColor(columns[26].Trim());
                        ha.FaceMaterialColor2 = this.DecodeColor(columns[27].Trim());
                        ha.FaceMaterialValue = double.Parse(columns[28].Trim());

                        ha.LightColor = this.DecodeColor(columns[29].Trim());

                        string path = columns[30].Trim();
                        // The file uses semicolons where the stored path text has commas; each ';'
                        // is replaced, so "M0;0 L10;5" becomes "M0,0 L10,5".
                        path = path.Replace(';', ',');
                        ha.PathData = path;
                        
                        ha.OutlineColor = this.DecodeColor(columns[31].Trim());

                        ha.OutlineThickness = double.Parse(columns[32].Trim());
                        // bool.Parse accepts "True" or "False" in any letter case. A value such as
                        // "1" throws and drops the line.
                        ha.CameraPerspective = bool.Parse(columns[33].Trim());

                        ha.Bulge2Multiplier = double.Parse(columns[34].Trim());
                        dblX = double.Parse(columns[35].Trim());
                        dblY = double.Parse(columns[36].Trim());
                        ha.Bulge2Center = new PointData(dblX, dblY);

                        ha.Bulge2Width = double.Parse(columns[38].Trim());

                        ha.FaceDepthGap = double.Parse(columns[39].Trim());
                        ha.FaceTesselation = int.Parse(columns[40].Trim());
                        // Column 41 is the last one read and sets BulgeOut; it is what fixes the
                        // 42-column minimum.
                        ha.BulgeOut = bool.Parse(columns[41].Trim());

                        this.Headlines.Add(ha);
                    }
                    catch (Exception ex)
                    {
                        // Only the exception text is logged; the loop then moves on to the next
                        // line, so one bad row loses just that headline.
                        DataModelSupport.SLogErrorLine(this, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the database palettes when there is at least one. Otherwise it rebuilds the list
        /// from Palettes.txt, one color per line. Consecutive lines sharing the palette Guid in
        /// column 1 form one palette, named from column 0 of the first line in the group.
        /// </summary>
        private void SetupPalettes()
        {
            this.Palettes = SearchService.GetPalettes(this.sourceDb, EnumAssetType.ColorPalette);

            if (this.Palettes != null)
            {
                if (0 < this.Palettes.Count)
                {
                    return;
                }
            }

            // As with headlines, an empty database result is replaced by a new list before the
            // text rows are added.
            this.Palettes = new List<Asset>();

            string contents = DataModelSupport.FindStringItemInAssembly("Palettes.txt");
            StringReader stream = new StringReader(contents);

            bool firstLine = true;
            // lastAssetId and spa carry the current palette across lines, so each color line is
            // added to the palette started by the nearest earlier line with the same Guid.
            Guid lastAssetId = Guid.Empty;
            SolidColorPaletteAsset spa = null;

            for (; ; )
            {
                string line = stream.ReadLine();
                if (null == line)
                {
                    break;
                }

                if (firstLine)
                {
                    firstLine = false;
                }
                else
                {
                    char[] delimiters = { '\t' };
                    string[] columns = line.Split(delimiters);

                    // Only lines with exactly seven columns are used; any other line, including a
                    // blank one, is passed over without logging.
                    if (7 == columns.Length)
                    {
                        Guid palleteId = DataModelSupport.GuidFromString(columns[1]);
                        // Grouping compares only with the previous line's Guid, so each palette's
                        // rows must be adjacent. If rows of palette A are split by rows of B, A is
                        // added twice as two separate assets with the same Guid.
                        if (lastAssetId != palleteId)
                        {
                            lastAssetId = palleteId;
                            spa = new SolidColorPaletteAsset(palleteId);
                            spa.FriendlyName = columns[0].Trim();
                            spa.Colors = new List<SolidColorBrushData>();

                            this.Palettes.Add(spa);
                        }
                        // Columns 3 to 5 hold red, green and blue as decimal integers; column 2 is
                        // not read.
                        int red = int.Parse(columns[3].Trim());
                        int grn = int.Parse(columns[4].Trim());
                        int blu = int.Parse(columns[5].Trim());
                        int trn = int.Parse(columns[6].Trim());
                        // Column 6 fills the alpha slot. The byte casts keep only the low eight
                        // bits in the default unchecked context, so 255 stays 255 but 256 becomes
                        // 0.
                        SolidColorBrushData scbd = new SolidColorBrushData((byte)trn, (byte)red, (byte)grn, (byte)blu);
                        spa.Colors.Add(scbd);
                    }
                }
            }
        }

        internal void SetupPaperstocks()
        {
            // The list is whatever SearchService returns for Paperstock, including null, since no
            // text resource backs it up.
            this.Paperstocks = SearchService.GetPaperStocks(this.sourceDb, EnumAssetType.Paperstock);
        }

        /// <summary>
        /// Loads the whole cache in one fixed sequence; later steps search lists filled by earlier
        /// ones, so the order must be kept when adding or moving calls.
        /// </summary>
        internal CachingService()
        {
            // sourceDb must be set before any Setup call, since they all query it.
            this.sourceDb = DbFactory.Master;
            // The project category tree depends on nothing else and is built first.
            this.SetupProjectCategoryTree();

            this.SetupShapes();
            this.SetupHeadlines();
            this.SetupPalettes();
            // ProjectClassifications must exist before SetupProjectClassificationHierarchy below
            // looks up each graph's starting classification in it.
            this.SetupProjectClassifications();

            // Project types, paperstock lists and paperstocks are all searched by the hierarchy
            // builder when it attaches children.
            this.SetupProjectTypes();
            this.SetupPaperstockLists();
            this.SetupPaperstocks();

            // Layout lists, layout styles and facet layouts are also searched by the hierarchy
            // builder; facet layouts become children of layout styles.
            this.SetupLayoutLists();
            this.SetupLayoutStyles();
            this.SetupFacetLayouts();

            // Guide lists and guides are needed by the hierarchy builder; guide lines are only
            // served through GetAssets.
            this.SetupGuideLists();
            this.SetupGuides();
            this.SetupGuideLines();

            // Builds the classification trees; it must run after every list-filling call above,
            // because each arc is attached only if its target is found in one of those lists.
            this.SetupProjectClassificationHierarchy();
            // The thumbnail Guid lists do not depend on the other caches.
            this.SetupThumbMappings();

            // The art category tree is built here from the embedded text resource.
            this.SetupArtCategoryTree();

            // Local collection maps must exist before the two collection setups, which remove
            // local Guids from the online lists and build the local aId strings from these maps.
            this.SetupLocalCollections();
            this.SetupArtCollections();
            this.SetupProjectCollections();
        }

        /// <summary>
        /// Runs one query for all art and project collection Guids against each of the three
        /// optional thumbnail databases. Each list is null when its database is not open.
        /// </summary>
        private void SetupThumbMappings()
        {
            // One SQL string, holding both collection types in a single IN clause, is shared by
            // all three databases.
            String sql = "SELECT aAsset FROM Assets WHERE aType IN ( " + (int)EnumAssetType.ArtCollection + ", " + (int)EnumAssetType.ProjectCollection + " );";

            if (null != DbFactory.ThumbsStandard)
            {
                StandardThumbs = DbFactory.ThumbsStandard.getGuidValues(sql);
            }
            else
            {
                StandardThumbs = null;
            }

            if (null != DbFactory.ThumbsDeluxe)
            {
                DeluxeThumbs = DbFactory.ThumbsDeluxe.getGuidValues(sql);
            }
            else
            {
                DeluxeThumbs = null;
            }

            if (null != DbFactory.ThumbsPro)
            {
                ProThumbs = DbFactory.ThumbsPro.getGuidValues(sql);
            }
            else
            {
                ProThumbs = null;
            }
        }

        /// <summary>
        /// Does work only while artCollections is null or empty, so GetAssets and FindAsset can
        /// call it again. With the metadata database it loads art collections, the online subset
        /// and numeric ids, then builds the local and online aId strings. Collections.txt is used
        /// only when the list is still null afterwards, not when it is empty.
        /// </summary>
        private void SetupArtCollections()
        {
            if (this.artCollections == null || 0 == this.artCollections.Count)
            {
                if (null != DbFactory.Metadata)
                {
                    this.artCollections = SearchService.GetGenericNamedAssets(DbFactory.Metadata, EnumAssetType.ArtCollection);

                    // The nested query walks from the LatestArtCollections asset named after
                    // SKU.SProductTitle_FS, through its graph root, to the targets of that graph's
                    // arcs, keeping the art collections. A null title becomes an empty string.
                    // Single quotes are doubled so a title like O'Neil stays inside the SQL string
                    // literal.
                    onlineArtCollections = DbFactory.Metadata.getGuidValues(
                        "SELECT aAsset FROM Assets WHERE aType = " +
                        (int)EnumAssetType.ArtCollection + " AND aId IN " +
                        "(SELECT gato FROM graphArc WHERE gaGraph IN " +
                        "(SELECT grid FROM GraphRoot WHERE grAsset IN " +
                        "(SELECT aId FROM assets where aType = " +
                        (int)EnumAssetType.LatestArtCollections +
                        " AND aFriendly = '" + (SKU.SProductTitle_FS ?? string.Empty).Replace("'", "''") + "')));");

                    artCollectionIds = new Dictionary<Guid, long>();
                    List<List<object>> aId;
                    DbFactory.Metadata.FetchList("SELECT aAsset, aId FROM Assets WHERE aType = " + (int)EnumAssetType.ArtCollection + ";", out aId);
                    // The indexer assignment means a Guid that appears twice keeps the id from its
                    // last row instead of throwing.
                    foreach (List<object> l in aId)
                    {
                        Guid ItemId = (Guid)l[0];
                        long DbRef = DataModelSupport.GetLongVal(l[1]);

                        artCollectionIds[ItemId] = DbRef;
                    }

                    // Every Guid in the local map is removed from the online list. Only those
                    // known to artCollectionIds are written to the local string. Example: local
                    // keys A and B with A mapped to 12 and B unknown give "12", and B is still
                    // removed from the online list.
                    bool first = true;
                    {
                        // If a file exists in localArtCollections, it should be considered local. 
                        StringBuilder sb = new StringBuilder(6 * this.localArtCollections.Count);
                        foreach (Guid key in this.localArtCollections.Keys)
                        {
                            onlineArtCollections.Remove(key);
                            if (artCollectionIds.ContainsKey(key))
                            {
                                // The first flag puts commas only between ids, giving "12,40"
                                // rather than ",12,40".
                                if (first)
                                {
                                    first = false;
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                                sb.Append(artCollectionIds[key]);
                            }
                        }
                        this.localArtCollectionAssetIds = sb.ToString();
                    }
                    // The online string is built after the removals above, so it lists only online
                    // Guids that are not keys of the local map and have a known aId.
                    first = true;
                    {
                        StringBuilder sb = new StringBuilder(6 * onlineArtCollections.Count);
                        foreach (Guid key in onlineArtCollections)
                        {
                            if (artCollectionIds.ContainsKey(key))
                            {
                                if (first)
                                {
                                    first = false;
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                                sb.Append(artCollectionIds[key]);
                            }
                        }
                        this.onlineArtCollectionAssetIds = sb.ToString();
                    }
                }

                // Text-resource path: column 0 is the collection Guid and column 1 its friendly
                // name, taken untrimmed. A bad line is logged and skipped.
                if (null == this.artCollections)
                {
                    this.artCollections = new List<Asset>();

                    string contents = DataModelSupport.FindStringItemInAssembly("Collections.txt");
                    StringReader stream = new StringReader(contents);

                    bool firstLine = true;
                    for (; ; )
                    {
                        string line = stream.ReadLine();
                        if (null == line)
                        {
                            break;
                        }

                        if (firstLine)
                        {
                            firstLine = false;
                        }
                        else
                        {
                            char[] delimiters = { '\t' };
                            string[] columns = line.Split(delimiters);

                            try
                            {
                                ArtCollectionAsset ac = new ArtCollectionAsset(DataModelSupport.GuidFromString(columns[0]));
                                ac.FriendlyName = columns[1];
                                this.artCollections.Add(ac);
                            }
                            catch (Exception ex)
                            {
                                DataModelSupport.SLogErrorLine(this, ex.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SetupArtCollections for project collections. It fills the project id map, the
        /// online and local project Guid handling, and both project aId strings. There is no text
        /// resource here; when nothing could be loaded, projectCollections becomes an empty list.
        /// </summary>
        private void SetupProjectCollections()
        {
            if (this.projectCollections == null || 0 == this.projectCollections.Count)
            {
                if (null != DbFactory.Metadata)
                {
                    this.projectCollections = SearchService.GetGenericNamedAssets(DbFactory.Metadata, EnumAssetType.ProjectCollection);

                    // Same graph walk as for art collections, starting from the
                    // LatestProjectCollections asset with the same quoted product title.
                    this.onlineProjectCollections = DbFactory.Metadata.getGuidValues(
                        "SELECT aAsset FROM Assets WHERE aType = " +
                        (int)EnumAssetType.ProjectCollection + " AND aId IN " +
                        "(SELECT gato FROM graphArc WHERE gaGraph IN " +
                        "(SELECT grid FROM GraphRoot WHERE grAsset IN " +
                        "(SELECT aId FROM assets where aType = " +
                        (int)EnumAssetType.LatestProjectCollections +
                        " AND aFriendly = '" + (SKU.SProductTitle_FS ?? string.Empty).Replace("'", "''") + "')));");

                    this.projectCollectionIds = new Dictionary<Guid, long>();
                    List<List<object>> aId;
                    DbFactory.Metadata.FetchList("SELECT aAsset, aId FROM Assets WHERE aType = " + (int)EnumAssetType.ProjectCollection + ";", out aId);
                    foreach (List<object> l in aId)
                    {
                        Guid ItemId = (Guid)l[0];
                        long DbRef = DataModelSupport.GetLongVal(l[1]);

                        this.projectCollectionIds[ItemId] = DbRef;
                    }
                    {
                        bool first = true;
                        // If a file exists in localProjectCollections, it should be considered local. 
                        StringBuilder sb = new StringBuilder(6 * this.localProjectCollections.Count);
                        // Each local project collection is removed from the online list. It is
                        // written to the local string only when metadata knows its numeric id.
                        foreach (Guid key in this.localProjectCollections.Keys)
                        {
                            this.onlineProjectCollections.Remove(key);
                            if (this.projectCollectionIds.ContainsKey(key))
                            {
                                if (first)
                                {
                                    first = false;
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                                sb.Append(this.projectCollectionIds[key]);
                            }
                        }
                        this.localProjectCollectionAssetIds = sb.ToString();
                    }
                    {
                        bool first = true;
                        // The online string is built after those removals, so it excludes Guids
                        // that are keys of the local project map.
                        StringBuilder sb = new StringBuilder(6 * this.onlineProjectCollections.Count);
                        foreach (Guid key in this.onlineProjectCollections)
                        {
                            if (this.projectCollectionIds.ContainsKey(key))
                            {
                                if (first)
                                {
                                    first = false;
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                                sb.Append(this.projectCollectionIds[key]);
                            }
                        }
                        this.onlineProjectCollectionAssetIds = sb.ToString();
                    }
                }
                // If the list is still null, it is initialized to an empty list.
                if (null == this.projectCollections)
                {
                    this.projectCollections = new List<Asset>();
                }
            }
        }

        /// <summary>
        /// Scans the local content directory for *.psDb files, skipping the fixed set of system
        /// file names, and opens each remaining one as SQLite. For each readable file it records
        /// which art and project collection Guids it holds. When no content path is available, both
        /// maps stay null.
        /// </summary>
        private void SetupLocalCollections()
        {
            string Source = DbFactory.LocalContentDatabasePath();
            if (null != Source)
            {
                this.localArtCollections = new Dictionary<Guid, List<string>>();
                this.localProjectCollections = new Dictionary<Guid, List<string>>();

                // One try covers the whole scan. Any exception, such as a missing directory, ends
                // it with a trace line, and the maps keep whatever was added before the failure.
                try
                {
                    string[] AllFiles = Directory.GetFiles(Source, "*.psDb");
                    // These names are compared against the lowercased file name, so "Master.psDb"
                    // is skipped as well as "master.psdb".
                    List<string> filesToSkip = new List<string>() { "master.psdb", "userdata.psdb", "metadata.psdb", "projcollection.psdb", 
                                                                    "thumbsstd.psdb", "thumbsdlx.psdb", "thumbspro.psdb", "projecttemplatesstd.psdb", 
                                                                    "projecttemplatesdlx.psdb", "projecttemplatespro.psdb", "thumbcache.psdb" };
                    foreach (string inputFile in AllFiles)
                    {
                        // The file name is the text after the last backslash. A path using forward
                        // slashes would keep its directory part and no longer match the skip list.
                        int pos = inputFile.LastIndexOf('\\');
                        string inputFileName = inputFile.Substring(pos + 1);
                        if (!filesToSkip.Contains(inputFileName.ToLower()))
                        {
                            // The full file path becomes the SQLite data source, and the same path
                            // string is what the maps store.
                            Database d = new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + inputFile);
                            // Files that fail CheckDbReadOperations contribute nothing to either
                            // map.
                            if (SearchService.CheckDbReadOperations(d))
                            {
                                List<Guid> AssetGuids = d.getGuidValues("SELECT aAsset FROM Assets WHERE aType = " + (int)EnumAssetType.ArtCollection + ";");
                                foreach (Guid item in AssetGuids)
                                {
                                    List<string> strConn;
                                    // New Guids get a new path list; repeated Guids append to
                                    // their existing list. A collection in two files therefore
                                    // ends up with both paths.
                                    if (!this.localArtCollections.ContainsKey(item))
                                    {
                                        strConn = new List<string>();
                                    }
                                    else
                                    {
                                        strConn = this.localArtCollections[item];
                                    }
                                    strConn.Add(inputFile);
                                    this.localArtCollections[item] = strConn;
                                }
                                // Cache Project Collection files as well.
                                AssetGuids = d.getGuidValues("SELECT aAsset FROM Assets WHERE aType = " + (int)EnumAssetType.ProjectCollection + ";");
                                // The handle is computed once per file. Registration happens
                                // inside the loop, so only files holding at least one project
                                // collection are added to DbFactory. The ContainsDatabase check
                                // stops a second collection in the same file from adding it again.
                                Guid temp = DbFactory.computeDatabaseHandle(d.DataSource);
                                foreach (Guid item in AssetGuids)
                                {
                                    if (!DbFactory.ContainsDatabase(temp))
                                    {
                                        DbFactory.AddItemToDbHandles(d, true);
                                    }
                                    List<string> strConn;
                                    if (!this.localProjectCollections.ContainsKey(item))
                                    {
                                        strConn = new List<string>();
                                    }
                                    else
                                    {
                                        strConn = this.localProjectCollections[item];
                                    }
                                    strConn.Add(inputFile);
                                    this.localProjectCollections[item] = strConn;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// If the submitted collection Id exists, along with being a local collection, then
        /// the paths of the database files holding it are returned.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        internal List<string> GetArtCollectionPath(ref Guid collection)
        {
            // Returns the map's own list, not a copy, so a caller that edits it changes the cache.
            // collection is passed by ref but never reassigned.
            List<string> lsReturn;
            if (null != this.localArtCollections)
            {
                if (this.localArtCollections.ContainsKey(collection))
                {
                    if (this.localArtCollections.TryGetValue(collection, out lsReturn))
                    {
                        return lsReturn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the local file paths for a project collection Guid, like GetArtCollectionPath.
        /// It returns the stored list itself, or null when there is no local map or the Guid is not
        /// a local collection.
        /// </summary>
        internal List<string> GetProjectCollectionPath(ref Guid collection)
        {
            List<string> lsReturn;
            if (null != this.localProjectCollections)
            {
                if (localProjectCollections.ContainsKey(collection))
                {
                    if (this.localProjectCollections.TryGetValue(collection, out lsReturn))
                    {
                        return lsReturn;
                    }
                }
            }
            return null;
        }

        internal void SetupGuideLines()
        {
            // Guide lines come straight from SearchService with no fallback and are served only
            // through GetAssets.
            this.GuideLines = SearchService.GetGuideLineAssets(this.sourceDb, EnumAssetType.GuideLine);
        }

        internal void SetupGuides()
        {
            // Guides come straight from SearchService; the hierarchy builder searches them for
            // children of guide lists.
            this.Guides = SearchService.GetGuideAssets(this.sourceDb);
        }

        /// <summary>
        /// Copies the layout list assets into a new list. The cast in the loop requires every
        /// returned asset to be a LayoutListAsset.
        /// </summary>
        internal void SetupLayoutLists()
        {
            List<Asset> guideLists = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.LayoutList);

            this.LayoutLists = new List<Asset>();

            foreach (LayoutListAsset ga in guideLists)
            {
                this.LayoutLists.Add(ga);
            }
        }

        /// <summary>
        /// Copies the paperstock list assets into a new list. Every returned asset must be a
        /// PaperstockListAsset for the loop's cast.
        /// </summary>
        internal void SetupPaperstockLists()
        {
            List<Asset> paperstockLists = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.PaperstockList);

            this.PaperstockLists = new List<Asset>();

            foreach (PaperstockListAsset ga in paperstockLists)
            {
                this.PaperstockLists.Add(ga);
            }
        }

        /// <summary>
        /// Copies the guide list assets into a new list. A null query result leaves an empty list,
        /// so later Find calls on _guideLists have a list to search.
        /// </summary>
        internal void SetupGuideLists()
        {
            List<Asset> guideLists = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.GuideList);

            this._guideLists = new List<Asset>();

            if (null != guideLists)
            {
                foreach (GuideListAsset ga in guideLists)
                {
                    this._guideLists.Add(ga);
                }
            }
        }

        /// <summary>
        /// Builds the art category tree once, from NewCatNewSubcat.txt. Each row after the header
        /// holds a category Guid and name, then a subcategory Guid and name. A new category node
        /// starts only when the category Guid differs from the previous row's. Example: rows
        /// (C1,S1), (C1,S2), (C2,S3) give C1 with two subcategories and C2 with one.
        /// </summary>
        private void SetupArtCategoryTree()
        {
            if (null == this.ArtCategoryTree)
            {
                // The root is created with a null parent, so it is returned without being attached
                // anywhere.
                IAssetHierarchy SuperCollection = this.SynchronousCreateItem(null,
                                                                             EnumAssetType.ArtSuperCollection,
                                                                             new Guid("B2926A4D-CCC7-40b0-B14A-ACBE537883B0"),
                                                                             "PS2.0 Art Supercollection");

                string contents = DataModelSupport.FindStringItemInAssembly("NewCatNewSubcat.txt");

                StringReader stream = new StringReader(contents);

                bool firstLine = true;
                Guid lastAssetId = Guid.Empty;
                IAssetHierarchy category = null;
                for (; ; )
                {
                    string line = stream.ReadLine();
                    if (null == line)
                    {
                        break;
                    }
                    if (firstLine)
                    {
                        firstLine = false;
                    }
                    else
                    {
                        char[] delimiters = { '\t' };
                        string[] columns = line.Split(delimiters);

                        // Guid parsing here has no try block around it, so each row must carry
                        // well-formed Guids in columns 0 and 2.
                        Guid catAssetId = new Guid(columns[0].Trim());
                        string catFriendly = columns[1].Trim();
                        Guid subcatAssetId = new Guid(columns[2].Trim());
                        string subCatFriendly = columns[3].Trim();

                        // Rows of one category must be adjacent; a category Guid that reappears
                        // after another one creates a second node with the same Guid.
                        if (lastAssetId != catAssetId)
                        {
                            lastAssetId = catAssetId;
                            category = this.SynchronousCreateItem(SuperCollection, EnumAssetType.ArtCategory, catAssetId, catFriendly);
                        }
                        // Each subcategory is attached to the category node most recently created.
                        this.SynchronousCreateItem(category, EnumAssetType.ArtSubCategory, subcatAssetId, subCatFriendly);
                    }
                }

                // The as-cast gives the ArtSuperCollectionAsset created above, since
                // SynchronousCreateItem builds that exact type for ArtSuperCollection.
                this.ArtCategoryTree = SuperCollection as ArtSuperCollectionAsset;
            }
        }

        /// <summary>
        /// Returns a one-element list holding a deep copy of the art category tree, so callers can
        /// change it without touching the cache. The list is empty when the copy is null.
        /// </summary>
        internal List<Asset> GetArtCategoryTree()
        {
            List<Asset> result = new List<Asset>();

            Asset Temp = this.CopyTree(this.ArtCategoryTree);

            if (null != Temp)
            {
                result.Add(Temp);
            }
            return result;
        }

        /// <summary>
        /// Loads facet layouts and attaches their description, rotation and five integer attributes
        /// from three batched queries keyed by numeric id. Each result row carries aId in element 0
        /// and the Guid in element 1, which FindListObjByAssetGuid relies on with index 1.
        /// </summary>
        internal void SetupFacetLayouts()
        {
            List<List<object>> extendedAssetInfo;
            string sql = "SELECT aId, aAsset, aFriendly FROM Assets WHERE aType = "
                + (int)EnumAssetType.FacetLayout + ";";
            List<Asset> allFacetLayouts = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.FacetLayout, sql, out extendedAssetInfo);
            if (null != allFacetLayouts)
            {
                // The numeric ids become the IN list shared by all three attribute queries, so
                // only attributes of these facet layouts are fetched.
                StringBuilder sb = DataModelSupport.BuildAssetIdList<long>(ref extendedAssetInfo);
                string assets = sb.ToString();

                sql = "SELECT ataAsset, ataKey, ataValue FROM AssetTextAttrs WHERE ataKey = "
                    + (int)EnumAssetAttributeType.Description + " AND ataAsset IN ( "
                    + assets + " );";

                List<List<object>> DescriptionAttr;
                this.sourceDb.FetchList(sql, out DescriptionAttr);

                sql = "SELECT afaAsset, afaKey, afaValue FROM AssetFloatAttrs WHERE afaKey = "
                    + (int)EnumAssetAttributeType.FacetRotation + " AND afaAsset IN ( "
                    + assets + " );";

                List<List<object>> RotationAttr;
                this.sourceDb.FetchList(sql, out RotationAttr);

                // Fold column, column span, row, row span and side are all integer attributes, so
                // one query fetches all five keys.
                sql = "SELECT aiaAsset, aiaKey, aiaValue FROM AssetIntegerAttrs WHERE aiaKey IN ( " + (int)EnumAssetAttributeType.FoldColumn
                    + ","
                    + (int)EnumAssetAttributeType.FoldColumnSpan
                    + ","
                    + (int)EnumAssetAttributeType.FoldRow
                    + ","
                    + (int)EnumAssetAttributeType.FoldRowSpan
                    + ","
                    + (int)EnumAssetAttributeType.Side
                    + " ) AND aiaAsset IN ( "
                    + assets + " );";
                List<List<object>> IntegerAttrs;
                this.sourceDb.FetchList(sql, out IntegerAttrs);

                this.FacetLayouts = new List<Asset>();

                // A facet layout with no row in extendedAssetInfo is left out of FacetLayouts.
                foreach (FacetLayoutAsset fl in allFacetLayouts)
                {
                    List<object> lo = FindListObjByAssetGuid(ref extendedAssetInfo, 1, fl.Id);
                    if (lo != null)
                    {
                        long AssetId = (long)lo[0];
                        fl.Side = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.Side);
                        // The float attribute must come back as a boxed double and the integer
                        // ones as boxed longs, or the unboxing in getListListObjAttr throws. A
                        // missing value becomes 0.
                        fl.FacetRotation = getListListObjAttr<double>(ref RotationAttr, AssetId, (long)EnumAssetAttributeType.FacetRotation);
                        fl.FoldColumnSpan = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.FoldColumnSpan);
                        fl.FoldRowSpan = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.FoldRowSpan);
                        fl.FoldColumn = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.FoldColumn);
                        fl.FoldRow = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.FoldRow);
                        // A missing description becomes null.
                        fl.Description = getListListObjAttr<String>(ref DescriptionAttr, AssetId, (long)EnumAssetAttributeType.Description);
                        this.FacetLayouts.Add(fl);
                    }
                }
            }
        }

        /// <summary>
        /// Loads layout styles and sets orientation and the two fold counts from one batched
        /// integer-attribute query. A style with no id row is dropped.
        /// </summary>
        internal void SetupLayoutStyles()
        {
            List<List<object>> extendedAssetInfo;
            string sql = "SELECT aId, aAsset, aFriendly FROM Assets WHERE aType = "
                + (int)EnumAssetType.LayoutStyle + ";";
            List<Asset> allLayoutStyles = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.LayoutStyle, sql, out extendedAssetInfo);
            if (null != allLayoutStyles)
            {
                StringBuilder sb = DataModelSupport.BuildAssetIdList<long>(ref extendedAssetInfo);
                string assets = sb.ToString();

                sql = "SELECT aiaAsset, aiaKey, aiaValue FROM AssetIntegerAttrs WHERE aiaKey IN ( " + (int)EnumAssetAttributeType.HorizontalFoldCount
                    + ","
                    + (int)EnumAssetAttributeType.FoldsPerSheet
                    + ","
                    + (int)EnumAssetAttributeType.VerticalFoldCount
                    + " ) AND aiaAsset IN ( "
                    + assets + " );";
                List<List<object>> IntegerAttrs;
                this.sourceDb.FetchList(sql, out IntegerAttrs);

                this.LayoutStyles = new List<Asset>();

                foreach (LayoutStyleAsset ls in allLayoutStyles)
                {
                    List<object> lo = FindListObjByAssetGuid(ref extendedAssetInfo, 1, ls.Id);
                    if (lo != null)
                    {
                        long AssetId = (long)lo[0];
                        // Orientation is taken from the FoldsPerSheet attribute, narrowed from
                        // long to int and cast to the enum. A missing attribute gives the enum
                        // value 0.
                        ls.Orientation = (EnumOrientation)(int)getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.FoldsPerSheet);
                        ls.VerticalFoldCount = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.VerticalFoldCount);
                        ls.HorizontalFoldCount = getListListObjAttr<long>(ref IntegerAttrs, AssetId, (long)EnumAssetAttributeType.HorizontalFoldCount);
                        this.LayoutStyles.Add(ls);
                    }
                }
            }
        }

        /// <summary>
        /// Loads project types and attaches their NUp and add-sheets flags plus default layout and
        /// paperstock Guids. The Guids are stored as text attributes and parsed with
        /// GuidFromString.
        /// </summary>
        internal void SetupProjectTypes()
        {
            List<List<object>> extendedAssetInfo;
            string sql = "SELECT aId, aAsset, aFriendly FROM Assets WHERE aType = "
                + (int)EnumAssetType.ProjectType + ";";
            List<Asset> allProjectTypes = SearchService.GetGenericNamedAssets(this.sourceDb, EnumAssetType.ProjectType, sql, out extendedAssetInfo);
            if (null != allProjectTypes)
            {
                StringBuilder sb = DataModelSupport.BuildAssetIdList<long>(ref extendedAssetInfo);
                string assets = sb.ToString();

                // Both default Guids are text attributes, so one query against AssetTextAttrs
                // fetches the two keys.
                sql = "SELECT ataAsset, ataKey, ataValue FROM AssetTextAttrs WHERE ataKey IN ( " + (int)EnumAssetAttributeType.DefaultLayoutAssetId
                    + ","
                    + (int)EnumAssetAttributeType.DefaultPaperstockAssetId
                    + " ) AND ataAsset IN ( " + assets + " );";

                List<List<object>> AssetIds;
                this.sourceDb.FetchList(sql, out AssetIds);

                sql = "SELECT abaAsset, abaKey, abaValue FROM AssetBooleanAttrs WHERE abaKey IN ( " + (int)EnumAssetAttributeType.SupportsNUp
                    + ","
                    + (int)EnumAssetAttributeType.SupportsAddingSheets
                    + " ) AND abaAsset IN ( "
                    + assets + " );";

                List<List<object>> BooleanAttrs;
                this.sourceDb.FetchList(sql, out BooleanAttrs);

                this.ProjectTypes = new List<Asset>();
                foreach (ProjectTypeAsset pt in allProjectTypes)
                {
                    List<object> lo = FindListObjByAssetGuid(ref extendedAssetInfo, 1, pt.Id);
                    if (lo != null)
                    {
                        long AssetId = (long)lo[0];
                        pt.NUp = getListListObjAttr<bool>(ref BooleanAttrs, AssetId, (long)EnumAssetAttributeType.SupportsNUp);
                        pt.SheetsCanBeAdded = getListListObjAttr<bool>(ref BooleanAttrs, AssetId, (long)EnumAssetAttributeType.SupportsAddingSheets);
                        // When the text attribute is missing, GuidFromString receives null, and
                        // the result is whatever it returns for null.
                        String ID = getListListObjAttr<string>(ref AssetIds, AssetId, (long)EnumAssetAttributeType.DefaultLayoutAssetId);
                        pt.DefaultLayout = DataModelSupport.GuidFromString(ID);
                        ID = getListListObjAttr<string>(ref AssetIds, AssetId, (long)EnumAssetAttributeType.DefaultPaperstockAssetId);
                        pt.DefaultPaperstock = DataModelSupport.GuidFromString(ID);
                        this.ProjectTypes.Add(pt);
                    }
                }
            }

        }

        /// <summary>
        /// Keeps the database shapes when there is at least one. Otherwise it parses shapes.txt
        /// from the assembly resources: Guid, name, aspect ratio, editable flag and shape data,
        /// tab-separated after a header line. Bad lines are logged and skipped.
        /// </summary>
        private void SetupShapes()
        {
            this.Shapes = SearchService.GetShapes(this.sourceDb);

            if (this.Shapes != null)
            {
                if (0 < this.Shapes.Count)
                {
                    return;
                }
            }

            this.Shapes = new List<Asset>();

            string contents = DataModelSupport.FindStringItemInAssembly("shapes.txt");

            // A missing resource leaves Shapes as an empty list rather than null.
            if (null == contents)
            {
                return;
            }

            StringReader stream = new StringReader(contents);

            bool firstLine = true;
            for (; ; )
            {
                string line = stream.ReadLine();
                if (null == line)
                {
                    break;
                }

                if (firstLine)
                {
                    firstLine = false;
                }
                else
                {
                    char[] delimiters = { '\t' };
                    string[] columns = line.Split(delimiters);
                    try
                    {
                        Guid id = DataModelSupport.GuidFromString(columns[0]);
                        ShapeAsset sa = new ShapeAsset(id);
                        sa.FriendlyName = columns[1].Trim();
                        sa.AspectRatio = double.Parse(columns[2].Trim());
                        // The editable column is an integer: 0 means false and any other value
                        // means true, so "2" counts as editable.
                        int tempEditable = int.Parse(columns[3].Trim());
                        sa.Editable = 0 == tempEditable ? false : true;
                        sa.Data = columns[4].Trim();

                        this.Shapes.Add(sa);
                    }
                    catch (Exception ex)
                    {
                        DataModelSupport.SLogErrorLine(this, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Creates one node of a category tree for one of eight collection or category asset types
        /// and sets its friendly name. When a parent is given, the node is appended to the parent's
        /// Children, creating that list if needed. Any other asset type gives null and nothing is
        /// attached.
        /// </summary>
        private IAssetHierarchy SynchronousCreateItem(IAssetHierarchy tree, EnumAssetType aType, Guid aId, string friendly)
        {
            Asset pb = null;

            // Only these eight types are built; for any other aType pb stays null and the method
            // returns null.
            switch (aType)
            {
                case EnumAssetType.ProjectSuperCollection:
                    pb = new ProjectSuperCollectionAsset(aId);
                    break;
                case EnumAssetType.ProjectCollection:
                    pb = new ProjectCollectionAsset(aId);
                    break;
                case EnumAssetType.ProjectCategory:
                    pb = new ProjectCategoryAsset(aId);
                    break;
                case EnumAssetType.ProjectSubCategory:
                    pb = new ProjectSubcategoryAsset(aId);
                    break;
                case EnumAssetType.ArtSuperCollection:
                    pb = new ArtSuperCollectionAsset(aId);
                    break;
                case EnumAssetType.ArtCollection:
                    pb = new ArtCollectionAsset(aId);
                    break;
                case EnumAssetType.ArtCategory:
                    pb = new ArtCategoryAsset(aId);
                    break;
                case EnumAssetType.ArtSubCategory:
                    pb = new ArtSubcategoryAsset(aId);
                    break;
            }

            if (pb != null)
            {
                // A created asset that is not an IAssetFriendlyName is neither named nor attached,
                // and null is returned.
                IAssetFriendlyName pbf = pb as IAssetFriendlyName;

                if (pbf != null)
                {
                    pbf.FriendlyName = friendly;

                    IAssetHierarchy pbh = pb as IAssetHierarchy;
                    if (null != tree)
                    {
                        // Children is created lazily, so the first child added to a node allocates
                        // its list.
                        if (null == tree.Children)
                        {
                            tree.Children = new List<Asset>();
                        }

                        tree.Children.Add(pb);
                    }
                    // The node is attached to the parent before the IAssetHierarchy cast result is
                    // returned, so it stays in the tree even if that cast gives null.
                    return pbh;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the fixed project category tree on the first call and stores the root; later
        /// calls return the same cached root. The root holds Home with four subcategories, Business
        /// with five and Education with four. All ids are fixed Guids, so they are the same on
        /// every run.
        /// </summary>
        private IAssetHierarchy SynchronousGetProjectCategoryTree()
        {
            if (null == this.projectSuperCollection)
            {
                IAssetHierarchy SuperCollection = this.SynchronousCreateItem(null,
                                                                             EnumAssetType.ProjectSuperCollection,
                                                                             new Guid("ab5c204a-7b0c-451b-bfa5-4efd019c352e"),
                                                                             "PS2.0 Project Supercollection");
                // category is reassigned for each new top-level node, so the subcategory calls
                // that follow attach under the most recent category.
                IAssetHierarchy category = this.SynchronousCreateItem(SuperCollection,
                                                                      EnumAssetType.ProjectCategory,
                                                                      new Guid("4e68cdbf-874c-4354-bcf5-ea02b790104e"),
                                                                      "Home");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("67d7e3d9-dc41-4db5-9f72-8011677c9fe7"),
                                           "Events");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("c6d0a7c1-38d9-40b2-8e98-58b8f0c8fb3d"),
                                           "Organizational");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("90f64d96-54d1-4a05-84ce-02b62b583cc3"),
                                           "Kid-Related");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("2d0f5c0e-83ec-4993-ab95-fc01d06b2b59"),
                                           "General");

                // From here the subcategories attach to the second category.
                category = this.SynchronousCreateItem(SuperCollection,
                                                      EnumAssetType.ProjectCategory,
                                                      new Guid("ecf8b19e-6bfc-4f67-bf62-4de5eb96760e"),
                                                      "Business");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("ccc9e631-0b63-46c7-9642-be43d6a20907"),
                                           "Events");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("aefefac7-bfbb-497b-b975-bb1f59764904"),
                                           "Corporate");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("8c2249a7-5e86-4412-9638-cd68893e8a1d"),
                                           "Retail");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("ebd776fe-f773-4e22-af92-eb0361b7e768"),
                                           "Small/Home");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("021f3cc7-4340-47ac-92ee-76cf366fca14"),
                                           "General");

                // From here the subcategories attach to the third and last category.
                category = this.SynchronousCreateItem(SuperCollection,
                                                      EnumAssetType.ProjectCategory,
                                                      new Guid("52bc8697-8137-4d98-ae6a-6e737529e5f5"),
                                                      "Education");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("506f66e5-764c-4a82-9705-7e58a07cc0ac"),
                                           "Events");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("487673bc-7153-40cd-b1fb-b63266977715"),
                                           "K-12");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("b62fdb2a-a699-452c-aac6-42d586434434"),
                                           "Higher Education");

                this.SynchronousCreateItem(category,
                                           EnumAssetType.ProjectSubCategory,
                                           new Guid("7352c9f3-015f-4998-8c18-c0f9f4094b0a"),
                                           "General");

                // The cast succeeds because the root was created as a ProjectSuperCollectionAsset.
                // From this point the tree is reused instead of rebuilt.
                this.projectSuperCollection = SuperCollection as ProjectSuperCollectionAsset;
            }
            return this.projectSuperCollection;
        }

        /// <summary>
        /// Builds the project category tree for the constructor; the returned root is not needed
        /// here because it is also stored in projectSuperCollection.
        /// </summary>
        private void SetupProjectCategoryTree()
        {
            this.SynchronousGetProjectCategoryTree();
        }

        /// <summary>
        /// Returns a one-element list holding a deep copy of the project category tree, or an empty
        /// list when the copy is null.
        /// </summary>
        internal List<Asset> GetProjectCategoryTree()
        {
            List<Asset> result = new List<Asset>();
            Asset Temp = this.CopyTree(this.projectSuperCollection);

            if (null != Temp)
            {
                result.Add(Temp);
            }

            return result;
        }

        /// <summary>
        /// Recursively copies an asset tree. It picks the copy constructor by testing the runtime
        /// type against a fixed list, then copies each child and appends it to the copy's Children.
        /// A null tree or an unlisted type gives a null copy.
        /// </summary>
        private Asset CopyTree(Asset tree)
        {
            Asset result = null;
            // The tests run in a fixed order and the first match wins.
            if (tree is ArtSuperCollectionAsset)
            {
                result = new ArtSuperCollectionAsset((ArtSuperCollectionAsset)tree);
            }
            else
            {
                if (tree is ArtCategoryAsset)
                {
                    result = new ArtCategoryAsset((ArtCategoryAsset)tree);
                }
                else
                {
                    if (tree is ArtSubcategoryAsset)
                    {
                        result = new ArtSubcategoryAsset((ArtSubcategoryAsset)tree);
                    }
                    else
                    {
                        if (tree is ProjectSuperCollectionAsset)
                        {
                            result = new ProjectSuperCollectionAsset((ProjectSuperCollectionAsset)tree);
                        }
                        else
                        {
                            if (tree is ProjectCategoryAsset)
                            {
                                result = new ProjectCategoryAsset((ProjectCategoryAsset)tree);
                            }
                            else
                            {
                                if (tree is ProjectSubcategoryAsset)
                                {
                                    result = new ProjectSubcategoryAsset((ProjectSubcategoryAsset)tree);
                                }
                                else
                                {
                                    if (tree is ProjectClassificationAsset)
                                    {
                                        result = new ProjectClassificationAsset((ProjectClassificationAsset)tree);
                                    }
                                    else
                                    {
                                        if (tree is ProjectTypeAsset)
                                        {
                                            result = new ProjectTypeAsset((ProjectTypeAsset)tree);
                                        }
                                        else
                                        {
                                            if (tree is PaperstockListAsset)
                                            {
                                                result = new PaperstockListAsset((PaperstockListAsset)tree);
                                            }
                                            else
                                            {
                                                if (tree is GuideListAsset)
                                                {
                                                    result = new GuideListAsset((GuideListAsset)tree);
                                                }
                                                else
                                                {
                                                    if (tree is GuideAsset)
                                                    {
                                                        result = new GuideAsset((GuideAsset)tree);
                                                    }
                                                    else
                                                    {
                                                        if (tree is LayoutListAsset)
                                                        {
                                                            result = new LayoutListAsset((LayoutListAsset)tree);
                                                        }
                                                        else
                                                        {
                                                            if (tree is PaperstockAsset)
                                                            {
                                                                result = new PaperstockAsset((PaperstockAsset)tree);
                                                            }
                                                            else
                                                            {
                                                                if (tree is LayoutStyleAsset)
                                                                {
                                                                    result = new LayoutStyleAsset((LayoutStyleAsset)tree);
                                                                }
                                                                else
                                                                {
                                                                    if (tree is FacetLayoutAsset)
                                                                    {
                                                                        result = new FacetLayoutAsset((FacetLayoutAsset)tree);
                                                                    }
                                                                    else
                                                                    {
                                                                        result = null;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Children are appended after the node is copied, so the copied node's Children list
            // must exist whenever the source has children.
            IAssetHierarchy pbh = tree as IAssetHierarchy;
            if (null != pbh)
            {
                if (null != pbh.Children)
                {
                    foreach (Asset aa in pbh.Children)
                    {
                        // Recursion copies each subtree before appending it, so the result shares
                        // no nodes with the cached tree.
                        Asset cah = this.CopyTree(aa);

                        ((IAssetHierarchy)result).Children.Add(cah);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The returned list is new, but it holds the cached headline objects themselves, so edits
        /// to those objects reach the cache.
        /// </summary>
        internal List<Asset> GetHeadlines()
        {
            List<Asset> result = new List<Asset>(this.Headlines);
            return result;
        }

        /// <summary>
        /// Returns a list with the first cached headline whose Id matches, or an empty list. The
        /// element is the cached object, not a copy.
        /// </summary>
        internal List<Asset> GetSingleHeadline(Guid Id)
        {
            List<Asset> result = new List<Asset>();

            foreach (Asset aa in this.Headlines)
            {
                if (Id == aa.Id)
                {
                    result.Add(aa);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Shallow copy: the list is new, but it holds the same palette objects as the cache.
        /// </summary>
        internal List<Asset> GetPalettes()
        {
            List<Asset> result = new List<Asset>(this.Palettes);
            return result;
        }

        /// <summary>
        /// Returns a list with the first cached palette whose Id matches, or an empty list; the
        /// match is not copied.
        /// </summary>
        internal List<Asset> GetSinglePalette(Guid Id)
        {
            List<Asset> result = new List<Asset>();

            foreach (Asset aa in this.Palettes)
            {
                if (Id == aa.Id)
                {
                    result.Add(aa);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the cached assets of one type. Classifications, headlines, palettes,
        /// paperstocks, shapes and art collections come back as per-item copies. Categories are
        /// delegated to GetGenericChildAssets. Guide lists, guides and guide lines are added as the
        /// cached objects. Any other type gives an empty list.
        /// </summary>
        internal List<Asset> GetAssets(EnumAssetType enumAssetType)
        {
            List<Asset> result = new List<Asset>();

            // Each loop casts every cached item to the concrete type, so the cached lists must
            // hold only that type.
            if (EnumAssetType.ProjectClassification == enumAssetType)
            {
                foreach (ProjectClassificationAsset ha in this.ProjectClassifications)
                {
                    result.Add(new ProjectClassificationAsset(ha));
                }
            }
            else
            {
                if (EnumAssetType.HeadlineText == enumAssetType)
                {
                    foreach (TextHeadlineAsset ha in this.Headlines)
                    {
                        result.Add(new TextHeadlineAsset(ha));
                    }
                }
                else
                {
                    if (EnumAssetType.SolidColorPalette == enumAssetType)
                    {
                        foreach (SolidColorPaletteAsset pa in this.Palettes)
                        {
                            result.Add(new SolidColorPaletteAsset(pa));
                        }
                    }
                    else
                    {
                        if (EnumAssetType.Paperstock == enumAssetType)
                        {
                            foreach (PaperstockAsset paper in this.Paperstocks)
                            {
                                result.Add(new PaperstockAsset(paper));
                            }
                        }
                        else
                        {
                            if (EnumAssetType.Shape == enumAssetType)
                            {
                                // File.Exists checks the current directory. When such a file
                                // exists, SetupShapes runs again; it re-queries the database and
                                // reads the embedded resource only if that query returns nothing.
                                if (File.Exists("shapes.txt"))
                                {
                                    this.SetupShapes();
                                }

                                foreach (ShapeAsset sa in this.Shapes)
                                {
                                    result.Add(new ShapeAsset(sa));
                                }
                            }
                            else
                            {
                                if (EnumAssetType.ArtCollection == enumAssetType)
                                {
                                    // An empty art collection list triggers another load attempt
                                    // before the copies are made.
                                    if (this.artCollections == null || 0 == this.artCollections.Count)
                                    {
                                        this.SetupArtCollections();
                                    }

                                    foreach (ArtCollectionAsset ca in this.artCollections)
                                    {
                                        result.Add(new ArtCollectionAsset(ca));
                                    }
                                }
                                else
                                {

                                    if (EnumAssetType.ArtCategory == enumAssetType)
                                    {
                                        // For ArtCategory and ProjectCategory the Id argument is
                                        // not used, so Guid.Empty simply asks for all top-level
                                        // categories.
                                        result = this.GetGenericChildAssets(Guid.Empty, enumAssetType);
                                    }
                                    else
                                    {
                                        if (EnumAssetType.ProjectCategory == enumAssetType)
                                        {
                                            result = this.GetGenericChildAssets(Guid.Empty, enumAssetType);

                                        }
                                        else
                                        {
                                            if (enumAssetType == EnumAssetType.GuideList)
                                            {
                                                // Guide lists, guides and guide lines are added only
                                                // when their list is not null, and the cached
                                                // objects are added as they are.
                                                if (null != this._guideLists)
                                                {
                                                    result.AddRange(_guideLists);
                                                }
                                            }
                                            else
                                            {
                                                if (EnumAssetType.Guide == enumAssetType)
                                                {
                                                    if (null != this.Guides)
                                                    {
                                                        result.AddRange(this.Guides);
                                                    }
                                                }
                                                else
                                                {
                                                    if (EnumAssetType.GuideLine == enumAssetType)
                                                    {
                                                        if (null != this.GuideLines)
                                                        {
                                                            result.AddRange(this.GuideLines);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a list holding a copy of the project root made with its copy constructor alone,
        /// not through CopyTree.
        /// </summary>
        internal List<Asset> GetProjectSuperCollectionAssets()
        {
            List<Asset> result = new List<Asset>();

            Asset Temp = new ProjectSuperCollectionAsset(this.projectSuperCollection);

            result.Add(Temp);

            return result;
        }

        /// <summary>
        /// Searches a hierarchy depth first. It checks all direct children of a node, then recurses
        /// into each child in order, and returns the cached node itself so the caller can add
        /// children to it in place. Example: in root→{T1→{P1}, T2}, a search for P1 checks T1 and
        /// T2, then finds P1 under T1.
        /// </summary>
        private Asset RecursiveFind(IAssetHierarchy iah, ref AssetFinder af)
        {
            Asset result = null;

            if (null != iah)
            {
                // Every hierarchy node visited must have a non-null Children list for Find and the
                // loop below.
                result = iah.Children.Find(af.MatchesByAssetId);
                if (null == result)
                {
                    // Children that are not IAssetHierarchy become null through the as-cast, and
                    // the null check at the top ends the search there.
                    foreach (Asset pb in iah.Children)
                    {
                        result = this.RecursiveFind(pb as IAssetHierarchy, ref af);
                        if (null != result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the project classification graphs into trees stored in projClassHierarchies,
        /// following classification, type, then paperstock, layout and guide lists down to their
        /// items. Each target is copied from a cached list and added only if the parent has no
        /// child with the same Guid. Example graph: C→T1, T1→PL1, PL1→P1 gives C, T1 under it, PL1
        /// under T1 and P1 under PL1.
        /// </summary>
        internal void SetupProjectClassificationHierarchy()
        {
            List<List<object>> ProjClassesToProjTypes;
            // The arcs come sorted by graph, then classification arcs first (isClassification 0),
            // then by source id and sequence. The first arc of each graph therefore starts from a
            // classification when the graph has one. Deeper arcs run in source-id order, so an arc
            // attaches only if its source node is already in the tree when it is reached.
            this.sourceDb.FetchList(
                "SELECT gaGraph, gaFrom, gaSeq, gaTo, CASE aType WHEN "
                + (int)EnumAssetType.ProjectClassification
                + " THEN 0 ELSE 1 END AS isClassification FROM GraphArc INNER JOIN Assets ON "
                + "GraphArc.gaFrom = Assets.aId WHERE gaGraph IN (SELECT grId FROM GraphRoot WHERE grType IN ( "
                + (int)GraphRoot.EnumGraphType.ProjectClassification + ", "
                + (int)GraphRoot.EnumGraphType.StandardUseByClassification
                + " )) ORDER BY gaGraph, isClassification, gaFrom, gaSeq;",
                out ProjClassesToProjTypes);

            List<List<object>> AllItems;
            // Loads the numeric id and Guid of every asset type that can appear at either end of
            // an arc, so arc ids can be turned into Guids.
            this.sourceDb.FetchList(
                "SELECT aId, aAsset FROM Assets WHERE aType IN ( " +
                (int)EnumAssetType.ProjectClassification + "," +
                (int)EnumAssetType.ProjectType + "," +
                (int)EnumAssetType.Paperstock + "," +
                (int)EnumAssetType.LayoutList + "," +
                (int)EnumAssetType.PaperstockList + "," +
                (int)EnumAssetType.GuideList + "," +
                (int)EnumAssetType.LayoutStyle + "," +
                (int)EnumAssetType.GuideLine + "," +
                (int)EnumAssetType.FacetLayout + " );", out AllItems);

            // Arcs leaving this root asset of the classification graph are skipped below; it is
            // not itself a tree node.
            long RootAsset = this.sourceDb.getIntValue(
                "SELECT grAsset FROM GraphRoot WHERE grType = " +
                (int)GraphRoot.EnumGraphType.ProjectClassification
                + ";");

            Dictionary<long, Guid> IdTable = new Dictionary<long, Guid>();
            foreach (List<object> pair in AllItems)
            {
                long Id = DataModelSupport.GetLongVal(pair[0]);
                Guid Item = (Guid)pair[1];
                // Add throws if the same numeric id appears twice, so aId must be unique across
                // these rows.
                IdTable.Add(Id, Item);
            }

            // The two finders are reused for every arc; their Id fields are set per arc and then
            // used by all the Find calls.
            this.projClassHierarchies = new List<Asset>();
            AssetFinder fromFinder = new AssetFinder();
            {
                AssetFinder toFinder = new AssetFinder();
                {
                    // lastGraphId detects the first arc of each graph. Graphs keeps the graphs in
                    // first-seen order, so a graph's position there is used as the index of its
                    // tree.
                    long lastGraphId = -1;
                    List<long> Graphs = new List<long>();
                    foreach (List<object> pair in ProjClassesToProjTypes)
                    {
                        long Graph = DataModelSupport.GetLongVal(pair[0]);
                        long From = DataModelSupport.GetLongVal(pair[1]);
                        long To = DataModelSupport.GetLongVal(pair[3]);

                        if (RootAsset != From)
                        {
                            Asset temp = null;
                            // An arc id missing from IdTable leaves that finder's Id unchanged
                            // from the previous arc.
                            if (IdTable.ContainsKey(From))
                            {
                                fromFinder.Id = IdTable[From];
                            }
                            if (IdTable.ContainsKey(To))
                            {
                                toFinder.Id = IdTable[To];
                            }
                            // temp is set only on a graph's first arc, from the classification
                            // lookup. Every later arc of the same graph takes the else branch and
                            // is attached under a node already in that graph's tree.
                            if (Graph != lastGraphId)
                            {
                                lastGraphId = Graph;
                                Graphs.Add(Graph);
                                temp = this.ProjectClassifications.Find(fromFinder.MatchesByAssetId);
                            }

                            // The classification copy is added as a new tree only when no tree
                            // with its Guid exists yet; its first child is the project type
                            // reached by this arc.
                            if (temp is ProjectClassificationAsset)
                            {
                                ProjectClassificationAsset pca = new ProjectClassificationAsset(temp as ProjectClassificationAsset);
                                Asset existingClassification = this.projClassHierarchies.Find(fromFinder.MatchesByAssetId);
                                if (null == existingClassification)
                                {
                                    this.projClassHierarchies.Add(pca);
                                }
                                Asset pt = this.ProjectTypes.Find(toFinder.MatchesByAssetId);
                                if (null != pt)
                                {
                                    Asset existingType = pca.Children.Find(toFinder.MatchesByAssetId);
                                    if (null == existingType)
                                    {
                                        ProjectTypeAsset pta = new ProjectTypeAsset(pt as ProjectTypeAsset);
                                        pca.Children.Add(pta);
                                    }
                                }
                            }
                            else
                            {
                                // Finds the graph's position in Graphs and uses it as the index
                                // into projClassHierarchies. The two line up only while each graph
                                // added exactly one classification tree, in order.
                                int GraphIndex = -1;
                                for (int i = 0; i < Graphs.Count; i++)
                                {
                                    if (Graphs[i] == Graph)
                                    {
                                        GraphIndex = i;
                                        break;
                                    }
                                }
                                if (-1 != GraphIndex)
                                {
                                    // The source node is looked up inside this graph's tree; a
                                    // source not yet attached gives null, and the arc adds
                                    // nothing.
                                    temp = this.RecursiveFind(this.projClassHierarchies[GraphIndex] as IAssetHierarchy, ref fromFinder);
                                    if (temp is ProjectTypeAsset)
                                    {
                                        ProjectTypeAsset kid = temp as ProjectTypeAsset;

                                        // Under a project type, the target is tried first as a
                                        // paperstock list, then as a layout list, then as a guide
                                        // list; the first list that contains it decides the
                                        // child's type.
                                        Asset ps = this.PaperstockLists.Find(toFinder.MatchesByAssetId);
                                        if (null != ps)
                                        {
                                            Asset existingStock = kid.Children.Find(toFinder.MatchesByAssetId);
                                            if (null == existingStock)
                                            {
                                                PaperstockListAsset psa = new PaperstockListAsset(ps as PaperstockListAsset);
                                                kid.Children.Add(psa);
                                            }
                                        }
                                        else
                                        {
                                            ps = this.LayoutLists.Find(toFinder.MatchesByAssetId);
                                            if (null != ps)
                                            {
                                                Asset existingLayout = kid.Children.Find(toFinder.MatchesByAssetId);
                                                if (null == existingLayout)
                                                {
                                                    LayoutListAsset lla = new LayoutListAsset(ps as LayoutListAsset);
                                                    kid.Children.Add(lla);
                                                }
                                            }
                                            else
                                            {
                                                ps = this._guideLists.Find(toFinder.MatchesByAssetId);
                                                if (null != ps)
                                                {
                                                    Asset existingGuide = kid.Children.Find(toFinder.MatchesByAssetId);
                                                    if (null == existingGuide)
                                                    {
                                                        GuideListAsset gla = new GuideListAsset(ps as GuideListAsset);
                                                        kid.Children.Add(gla);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Under a paperstock list, only targets found in
                                        // Paperstocks are attached, as copies.
                                        if (temp is PaperstockListAsset)
                                        {
                                            PaperstockListAsset psKid = temp as PaperstockListAsset;
                                            Asset p = this.Paperstocks.Find(toFinder.MatchesByAssetId);
                                            if (null != p)
                                            {
                                                Asset existingStock = psKid.Children.Find(toFinder.MatchesByAssetId);
                                                if (null == existingStock)
                                                {
                                                    PaperstockAsset pa = new PaperstockAsset(p as PaperstockAsset);
                                                    psKid.Children.Add(pa);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Under a layout list, only targets found in
                                            // LayoutStyles are attached.
                                            if (temp is LayoutListAsset)
                                            {
                                                LayoutListAsset kid = temp as LayoutListAsset;

                                                Asset lyt = this.LayoutStyles.Find(toFinder.MatchesByAssetId);
                                                if (null != lyt)
                                                {
                                                    Asset existingLayout = kid.Children.Find(toFinder.MatchesByAssetId);
                                                    if (null == existingLayout)
                                                    {
                                                        LayoutStyleAsset lsa = new LayoutStyleAsset(lyt as LayoutStyleAsset);
                                                        kid.Children.Add(lsa);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Under a guide list, only targets found in Guides
                                                // are attached.
                                                if (temp is GuideListAsset)
                                                {
                                                    GuideListAsset kid = temp as GuideListAsset;

                                                    Asset g = this.Guides.Find(toFinder.MatchesByAssetId);
                                                    if (null != g)
                                                    {
                                                        Asset existingGuide = kid.Children.Find(toFinder.MatchesByAssetId);
                                                        if (null == existingGuide)
                                                        {
                                                            GuideAsset ga = new GuideAsset(g as GuideAsset);
                                                            kid.Children.Add(ga);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Under a layout style, only targets found in
                                                    // FacetLayouts are attached, which is the deepest
                                                    // level this builder adds.
                                                    if (temp is LayoutStyleAsset)
                                                    {
                                                        LayoutStyleAsset kid = temp as LayoutStyleAsset;

                                                        Asset f = this.FacetLayouts.Find(toFinder.MatchesByAssetId);
                                                        if (null != f)
                                                        {
                                                            Asset existingFacet = kid.Children.Find(toFinder.MatchesByAssetId);
                                                            if (null == existingFacet)
                                                            {
                                                                FacetLayoutAsset fla = new FacetLayoutAsset(f as FacetLayoutAsset);
                                                                kid.Children.Add(fla);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a deep copy of the classification tree whose root Guid matches. When no tree
        /// matches, CopyTree receives null and null is returned. The result is also null when the
        /// hierarchies were never built.
        /// </summary>
        internal Asset GetProjectClassificationHierarchy(Guid Id)
        {
            if (null != this.projClassHierarchies)
            {
                AssetFinder af = new AssetFinder();
                af.Id = Id;

                Asset pca = this.projClassHierarchies.Find(af.MatchesByAssetId);
                pca = this.CopyTree(pca);
                return pca;
            }
            return null;
        }

        /// <summary>
        /// Looks up one asset by Guid in the cache for its type. Categories and subcategories come
        /// back as node copies; collections, classifications, types, paperstocks, guide lists,
        /// guides and layout styles come back as the cached objects. Types without a case give
        /// null.
        /// </summary>
        internal Asset FindAsset(Guid Id, EnumAssetType eat)
        {
            AssetFinder af = new AssetFinder();
            af.Id = Id;

            Asset result = null;

            switch (eat)
            {
                case EnumAssetType.ArtCollection:
                    {
                        // An empty art collection list is reloaded before the search, as in
                        // GetAssets.
                        if (null == this.artCollections || 0 == this.artCollections.Count)
                        {
                            this.SetupArtCollections();
                        }
                        result = this.artCollections.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.ProjectCollection:
                    {
                        if (null != this.projectCollections)
                        {
                            result = this.projectCollections.Find(af.MatchesByAssetId);
                        }
                    }
                    break;
                case EnumAssetType.ArtCategory:
                    {
                        // Only the root's direct children are searched, so a category Guid matches
                        // only top-level categories.
                        if ((null != this.ArtCategoryTree) && (null != this.ArtCategoryTree.Children))
                        {
                            Asset temp = this.ArtCategoryTree.Children.Find(af.MatchesByAssetId);
                            if (temp is ArtCategoryAsset)
                            {
                                result = new ArtCategoryAsset(temp as ArtCategoryAsset);
                            }
                        }
                    }
                    break;
                case EnumAssetType.ArtSubCategory:
                    {
                        if ((null != this.ArtCategoryTree) && (null != this.ArtCategoryTree.Children))
                        {
                            // Categories are searched in order; the loop casts every root child to
                            // ArtCategoryAsset, which holds for the tree built by
                            // SetupArtCategoryTree.
                            foreach (ArtCategoryAsset pca in this.ArtCategoryTree.Children)
                            {
                                if ((null != pca) && (null != pca.Children))
                                {
                                    Asset temp = pca.Children.Find(af.MatchesByAssetId);
                                    if (temp is ArtSubcategoryAsset)
                                    {
                                        result = new ArtSubcategoryAsset(temp as ArtSubcategoryAsset);
                                    }
                                }
                                // The search stops at the first category holding a matching
                                // subcategory.
                                if (null != result)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case EnumAssetType.ProjectCategory:
                    {
                        if ((null != this.projectSuperCollection) && (null != this.projectSuperCollection.Children))
                        {
                            Asset temp = this.projectSuperCollection.Children.Find(af.MatchesByAssetId);
                            if (temp is ProjectCategoryAsset)
                            {
                                result = new ProjectCategoryAsset(temp as ProjectCategoryAsset);
                            }
                        }
                    }
                    break;
                case EnumAssetType.ProjectSubCategory:
                    {
                        if ((null != this.projectSuperCollection) && (null != this.projectSuperCollection.Children))
                        {
                            foreach (ProjectCategoryAsset pca in this.projectSuperCollection.Children)
                            {
                                if ((null != pca) && (null != pca.Children))
                                {
                                    Asset temp = pca.Children.Find(af.MatchesByAssetId);
                                    if (temp is ProjectSubcategoryAsset)
                                    {
                                        result = new ProjectSubcategoryAsset(temp as ProjectSubcategoryAsset);
                                    }
                                }
                                if (null != result)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case EnumAssetType.ProjectClassification:
                    {
                        // These cases search their lists without a null check, so the matching
                        // Setup method must have assigned the list.
                        result = this.ProjectClassifications.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.ProjectType:
                    {
                        result = this.ProjectTypes.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.Paperstock:
                    {
                        result = this.Paperstocks.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.GuideList:
                    {
                        result = this._guideLists.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.Guide:
                    {
                        result = this.Guides.Find(af.MatchesByAssetId);
                    }
                    break;
                case EnumAssetType.LayoutStyle:
                    {
                        result = this.LayoutStyles.Find(af.MatchesByAssetId);
                    }
                    break;
                // Types such as Shape, headlines, palettes, layout and paperstock lists, facet
                // layouts and guide lines have no case and return null.
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Lists copies of tree children. For ArtCategory or ProjectCategory it returns every
        /// top-level category and ignores Id. For a subcategory type it finds the top-level
        /// category whose Guid is Id and returns its subcategories. An unknown Id or any other type
        /// gives an empty list.
        /// </summary>
        internal List<Asset> GetGenericChildAssets(Guid Id, EnumAssetType enumAssetType)
        {
            List<Asset> result = new List<Asset>();

            if (EnumAssetType.ArtCategory == enumAssetType)
            {
                if (null != this.ArtCategoryTree)
                {
                    if (null != this.ArtCategoryTree.Children)
                    {
                        foreach (ArtCategoryAsset pca in this.ArtCategoryTree.Children)
                        {
                            result.Add(new ArtCategoryAsset(pca));
                        }
                    }
                }
            }
            else
            {
                if (EnumAssetType.ArtSubCategory == enumAssetType)
                {
                    if (null != this.ArtCategoryTree)
                    {
                        if (null != this.ArtCategoryTree.Children)
                        {
                            AssetFinder af = new AssetFinder();
                            af.Id = Id;

                            // Only the root's direct children are searched, so Id must be a
                            // category Guid; a subcategory Guid finds nothing.
                            Asset temp = this.ArtCategoryTree.Children.Find(af.MatchesByAssetId);
                            if ((null != temp) && (temp is ArtCategoryAsset))
                            {
                                ArtCategoryAsset pca = temp as ArtCategoryAsset;
                                if (null != pca.Children)
                                {
                                    foreach (ArtSubcategoryAsset sc in pca.Children)
                                    {
                                        result.Add(new ArtSubcategoryAsset(sc));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (EnumAssetType.ProjectCategory == enumAssetType)
                    {
                        if (null != this.projectSuperCollection)
                        {
                            if (null != this.projectSuperCollection.Children)
                            {
                                foreach (ProjectCategoryAsset pca in this.projectSuperCollection.Children)
                                {
                                    result.Add(new ProjectCategoryAsset(pca));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (EnumAssetType.ProjectSubCategory == enumAssetType)
                        {
                            if (null != this.projectSuperCollection)
                            {
                                if (null != this.projectSuperCollection.Children)
                                {
                                    AssetFinder af = new AssetFinder();
                                    af.Id = Id;

                                    Asset temp = this.projectSuperCollection.Children.Find(af.MatchesByAssetId);
                                    if (null != temp)
                                    {
                                        if (temp is ProjectCategoryAsset)
                                        {
                                            ProjectCategoryAsset pca = temp as ProjectCategoryAsset;
                                            if (null != pca.Children)
                                            {
                                                foreach (ProjectSubcategoryAsset sc in pca.Children)
                                                {
                                                    result.Add(new ProjectSubcategoryAsset(sc));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the local art collection aId string built by SetupArtCollections: empty when no
        /// local collection had a known id, and null when that build never ran.
        /// </summary>
        internal string GetLocalArtCollectionAssetIds()
        {
            return this.localArtCollectionAssetIds;
        }

        /// <summary>
        /// Returns the local project collection aId string, with the same empty and null cases as
        /// the art version.
        /// </summary>
        internal string GetLocalProjectCollectionAssetIds()
        {
            return this.localProjectCollectionAssetIds;
        }

        /// <summary>
        /// Returns the online art collection aId string, which excludes collections found in local
        /// files.
        /// </summary>
        internal string GetOnlineArtCollectionAssetIds()
        {
            return this.onlineArtCollectionAssetIds;
        }

        /// <summary>
        /// Returns the online project collection aId string, which excludes local project
        /// collections, or null when metadata was unavailable.
        /// </summary>
        internal string GetOnlineProjectCollectionAssetIds()
        {
            return this.onlineProjectCollectionAssetIds;
        }
        #endregion main
    }
}
