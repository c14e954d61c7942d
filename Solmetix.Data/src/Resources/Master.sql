-- The shipped master.psDb (target ShippedDatabases; run by the sqlite3 shell in this folder): Schema.txt,
-- then the catalogue assets that CachingService reads, as Solmetix.Controls/Catalog holds them: its
-- project types, paper stocks, paper layout and facet layout, and its paper stock and paper layout lists
-- (no classification graph links them). Attributes at the readers' defaults (false, 0) are left out.
.read Schema.txt
INSERT INTO Assets VALUES (2, X'AFA9FCDFF220894E89231B4BE667C9B6', 48, 'Sign', 0, NULL, NULL);
INSERT INTO Assets VALUES (3, X'9B486FF830051E4FAF9E9BD4A3C42B65', 48, 'Calendar', 0, NULL, NULL);
INSERT INTO Assets VALUES (4, X'0F426C21A6D66A4DB306A69207354C2F', 41, 'US Letter', 0, NULL, NULL);
INSERT INTO Assets VALUES (5, X'1848334E7E070F48BC1DD47D9FAD657E', 41, 'A4', 0, NULL, NULL);
INSERT INTO Assets VALUES (6, X'67BC06F9F2B3A44986276817D9AE9227', 47, 'Single Page', 0, NULL, NULL);
INSERT INTO Assets VALUES (7, X'E8D0290CE4F5E741B2D4D9E95B9851EB', 46, 'Page', 0, NULL, NULL);
INSERT INTO Assets VALUES (8, X'D3AB5C40BAC62F4D82FCB3CABEAAD873', 52, 'Paper Stocks', 0, NULL, NULL);
INSERT INTO Assets VALUES (9, X'3179193DE8881546ABFB55CDC2529856', 53, 'Paper Layouts', 0, NULL, NULL);
-- Project types: default layout (487) and paper stock (488); sheets can be added (486).
INSERT INTO AssetTextAttrs VALUES (1, 2, 487, 'f906bc67-b3f2-49a4-8627-6817d9ae9227');
INSERT INTO AssetTextAttrs VALUES (2, 2, 488, '216c420f-d6a6-4d6a-b306-a69207354c2f');
INSERT INTO AssetTextAttrs VALUES (3, 3, 487, 'f906bc67-b3f2-49a4-8627-6817d9ae9227');
INSERT INTO AssetTextAttrs VALUES (4, 3, 488, '216c420f-d6a6-4d6a-b306-a69207354c2f');
INSERT INTO AssetBooleanAttrs VALUES (1, 2, 486, 1);
-- Paper stocks: width (433) and height (434) in their unit (435: 1 inches, 2 millimeters), rows (427), columns (428).
INSERT INTO AssetFloatAttrs VALUES (1, 4, 433, 8.5);
INSERT INTO AssetFloatAttrs VALUES (2, 4, 434, 11.0);
INSERT INTO AssetFloatAttrs VALUES (3, 5, 433, 210.0);
INSERT INTO AssetFloatAttrs VALUES (4, 5, 434, 297.0);
INSERT INTO AssetIntegerAttrs VALUES (1, 4, 435, 1);
INSERT INTO AssetIntegerAttrs VALUES (2, 4, 427, 1);
INSERT INTO AssetIntegerAttrs VALUES (3, 4, 428, 1);
INSERT INTO AssetIntegerAttrs VALUES (4, 5, 435, 2);
INSERT INTO AssetIntegerAttrs VALUES (5, 5, 427, 1);
INSERT INTO AssetIntegerAttrs VALUES (6, 5, 428, 1);
-- The paper layout: portrait (480: 1), no folds; its facet: fold column (491), column span (492), row (493), row span (494).
INSERT INTO AssetIntegerAttrs VALUES (7, 6, 480, 1);
INSERT INTO AssetIntegerAttrs VALUES (8, 7, 491, 1);
INSERT INTO AssetIntegerAttrs VALUES (9, 7, 492, 1);
INSERT INTO AssetIntegerAttrs VALUES (10, 7, 493, 1);
INSERT INTO AssetIntegerAttrs VALUES (11, 7, 494, 1);
