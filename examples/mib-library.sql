-- A small Helium library for the MiB pages (README, tests): run on a database that CreateNewDatabase made (it holds user 1).
INSERT INTO tblUsers (User_ID, UserName, IsDefault) VALUES (2, 'Anna', 0);
INSERT INTO tblArtists (Artist_ID, ArtistName, Country, Formed, Disbanded) VALUES (1, 'Radiohead', 'GB', 1985, NULL), (2, 'Bjork', 'IS', 1977, NULL),
  (3, 'Massive Attack', 'GB', 1988, NULL), (4, 'Portishead', 'GB', 1991, 2013), (5, 'Nordlys', 'NO', 1998, NULL);
INSERT INTO tblID (IDType, ID, ReferenceID) VALUES (2, '6a1f3b7e-0b1c-4d2e-9f3a-1b2c3d4e5f60', 5);
INSERT INTO tblPublishers (PublisherName, Country) VALUES ('Parlophone', 'GB'), ('One Little Indian', 'GB'), ('Wild Bunch', 'GB'), ('Go! Beat', 'GB'), ('Polarlys Records', 'NO');
INSERT INTO tblGenreCategories (Category_ID, CategoryName) VALUES (1, 'Rock'), (2, 'Electronic');
INSERT INTO tblGenreStyles (Style_ID, Category_ID, StyleName) VALUES (1, 1, 'Alternative'), (2, 2, 'Downtempo');
INSERT INTO tblGenres (GenreName, Style_ID, Category_ID) VALUES ('Alternative Rock', 1, 1), ('Trip Hop', 2, 2), ('Electronica', 2, 2);
INSERT INTO tblAlbums (Album_ID, AlbumName, AlbumArtist, ReleaseYear, Releasetype, TotalItems, TotalLength, AlbumLabel, Genre, Country, AddedDate) VALUES
  (1, 'OK Computer', 'Radiohead', 1997, 0, 3, 900, 'Parlophone', 'Alternative Rock', 'GB', '2026-01-10'),
  (2, 'Kid A', 'Radiohead', 2000, 0, 2, 600, 'Parlophone', 'Alternative Rock', 'GB', '2026-02-10'),
  (3, 'Homogenic', 'Bjork', 1997, 0, 2, 560, 'One Little Indian', 'Electronica', 'IS', '2026-03-10'),
  (4, 'Mezzanine', 'Massive Attack', 1998, 0, 2, 700, 'Wild Bunch', 'Trip Hop', 'GB', '2026-04-10'),
  (5, 'Dummy', 'Portishead', 1994, 0, 2, 620, 'Go! Beat', 'Trip Hop', 'GB', '2026-05-10'),
  (6, 'Teardrop', 'Massive Attack', 1998, 1, 2, 640, 'Wild Bunch', 'Trip Hop', 'GB', '2026-06-10'),
  (7, 'Frost', 'Nordlys', 2009, 0, 1, 215, 'Polarlys Records', 'Alternative Rock', 'NO', '2026-07-10');
INSERT INTO tblDetail (Detail_ID, Album_ID, Title, Artist, Album, AlbumArtist, Genre, Publisher, Country, CDNo, TrackNo, SongLength, RelYear, FileSize, Remix, Lyrics) VALUES
  (1, 1, 'Airbag', 'Radiohead', 'OK Computer', 'Radiohead', 'Alternative Rock', 'Parlophone', 'GB', 1, 1, 284, 1997, 9000000, '', 'In the next world war'),
  (2, 1, 'Paranoid Android', 'Radiohead', 'OK Computer', 'Radiohead', 'Alternative Rock', 'Parlophone', 'GB', 1, 2, 383, 1997, 12000000, '', NULL),
  (3, 1, 'Karma Police', 'Radiohead', 'OK Computer', 'Radiohead', 'Alternative Rock', 'Parlophone', 'GB', 1, 6, 261, 1997, 8000000, '', NULL),
  (4, 2, 'Everything in Its Right Place', 'Radiohead', 'Kid A', 'Radiohead', 'Alternative Rock', 'Parlophone', 'GB', 1, 1, 251, 2000, 8000000, '', NULL),
  (5, 2, 'Idioteque', 'Radiohead', 'Kid A', 'Radiohead', 'Alternative Rock', 'Parlophone', 'GB', 1, 8, 309, 2000, 9000000, '', NULL),
  (6, 3, 'Joga', 'Bjork', 'Homogenic', 'Bjork', 'Electronica', 'One Little Indian', 'IS', 1, 2, 305, 1997, 9000000, '', NULL),
  (7, 3, 'Bachelorette', 'Bjork', 'Homogenic', 'Bjork', 'Electronica', 'One Little Indian', 'IS', 1, 6, 255, 1997, 8000000, '', NULL),
  (8, 4, 'Angel', 'Massive Attack', 'Mezzanine', 'Massive Attack', 'Trip Hop', 'Wild Bunch', 'GB', 1, 1, 379, 1998, 11000000, '', NULL),
  (9, 4, 'Teardrop', 'Massive Attack', 'Mezzanine', 'Massive Attack', 'Trip Hop', 'Wild Bunch', 'GB', 1, 3, 331, 1998, 10000000, '', NULL),
  (10, 5, 'Sour Times', 'Portishead', 'Dummy', 'Portishead', 'Trip Hop', 'Go! Beat', 'GB', 1, 3, 254, 1994, 8000000, '', NULL),
  (11, 5, 'Glory Box', 'Portishead', 'Dummy', 'Portishead', 'Trip Hop', 'Go! Beat', 'GB', 1, 11, 306, 1994, 9000000, '', NULL),
  (12, 6, 'Teardrop', 'Massive Attack', 'Teardrop', 'Massive Attack', 'Trip Hop', 'Wild Bunch', 'GB', 1, 1, 331, 1998, 10000000, '', NULL),
  (13, 6, 'Teardrop (Mad Professor Mix)', 'Massive Attack', 'Teardrop', 'Massive Attack', 'Trip Hop', 'Wild Bunch', 'GB', 1, 2, 309, 1998, 9000000, 'Mad Professor', NULL),
  (14, 3, 'All Is Full of Love (Radiohead Remix)', 'Bjork', 'Homogenic', 'Bjork', 'Electronica', 'One Little Indian', 'IS', 1, 10, 280, 1997, 8000000, 'Radiohead', NULL),
  (15, 7, 'Isbre', 'Nordlys', 'Frost', 'Nordlys', 'Alternative Rock', 'Polarlys Records', 'NO', 1, 1, 215, 2009, 7000000, '', NULL);
INSERT INTO tblRating (Detail_ID, User_ID, Rating, PlayCount, LastPlayed, Favourite) VALUES
  (1, 1, 5, 4, NOW() - INTERVAL 2 DAY, 1), (2, 1, 5, 2, NOW() - INTERVAL 400 DAY, 1), (3, 1, 4, 1, NOW() - INTERVAL 30 DAY, 0),
  (6, 1, 3, 1, NOW() - INTERVAL 20 DAY, 0), (9, 1, 5, 3, NOW() - INTERVAL 1 DAY, 1), (11, 1, 4, 2, NOW() - INTERVAL 150 DAY, 0), (6, 2, 5, 1, NOW() - INTERVAL 3 DAY, 1);
INSERT INTO tblArtistRating (Artist_ID, User_ID, Rating, Favourite) VALUES (1, 1, 5, 1), (3, 1, 4, 1), (2, 2, 5, 1);
INSERT INTO tblAlbumRating (Album_ID, User_ID, Rating, Favourite) VALUES (1, 1, 5, 1), (4, 1, 4, 1), (3, 2, 5, 1);
INSERT INTO tblPlayHistory (Detail_ID, User_ID, PlayDate) VALUES (1, 1, NOW() - INTERVAL 2 DAY), (1, 1, NOW() - INTERVAL 10 DAY), (1, 1, NOW() - INTERVAL 200 DAY),
  (1, 1, '2020-06-01'), (2, 1, NOW() - INTERVAL 400 DAY), (2, 1, '2020-06-02'), (3, 1, NOW() - INTERVAL 30 DAY), (6, 1, NOW() - INTERVAL 20 DAY),
  (9, 1, NOW() - INTERVAL 1 DAY), (9, 1, NOW() - INTERVAL 5 DAY), (9, 1, NOW() - INTERVAL 6 DAY), (11, 1, NOW() - INTERVAL 150 DAY), (11, 1, NOW() - INTERVAL 160 DAY),
  (6, 2, NOW() - INTERVAL 3 DAY);
INSERT INTO tblPlaylistFolders (Folder_ID, Parent_Folder_ID, User_ID, FolderName) VALUES (1, NULL, 1, 'Evening');
INSERT INTO tblPlaylists (Playlist_ID, Folder_ID, User_ID, PlaylistName, PlaylistType, MaxItems) VALUES (1, NULL, 1, 'Best of 97', 0, 0),
  (2, 1, 1, 'Trip hop', 0, 0), (3, NULL, 1, 'Favourite tracks', 1, 25);
INSERT INTO tblPlaylistSource (Playlist_ID, Detail_ID, Position) VALUES (1, 6, 1), (1, 2, 2), (1, 1, 3), (2, 9, 1), (2, 11, 2);
INSERT INTO tblPlaylistSource (Playlist_ID, SourceField, SourceOperator, SourceValue) VALUES (3, 'Rating', '>=', '5');
INSERT INTO tblPodcasts (Podcast_ID, PodcastName, PodcastUrl) VALUES (1, 'Music Weekly', 'http://example.org/feed');
INSERT INTO tblPodcastEpisodes (Podcast_ID, Title, PublishDate, SongLength) VALUES (1, 'Episode 1', '2026-11-01', 1800), (1, 'Episode 2', '2026-11-08', 1750);
