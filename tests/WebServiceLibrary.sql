INSERT INTO tblUsers (User_ID, UserName, IsDefault) VALUES (2, 'Anna', 0);
INSERT INTO tblArtists (Artist_ID, ArtistName, ArtistSortOrder, Country, Biography) VALUES
  (1, 'The Beatles', 'Beatles, The', 'UK', 'Band from Liverpool.'), (2, 'Miles Davis', 'Davis, Miles', 'US', 'Trumpeter.'),
  (3, 'John Coltrane', 'Coltrane, John', 'US', 'Saxophonist.');
INSERT INTO tblGenres (Genre_ID, GenreName) VALUES (1, 'Rock'), (2, 'Jazz');
INSERT INTO tblPublishers (Publisher_ID, PublisherName) VALUES (1, 'Apple Records'), (2, 'Columbia'), (3, 'Impulse!');
INSERT INTO tblAlbums (Album_ID, AlbumName, AlbumSortorder, AlbumArtist, ArtistSortOrder, AlbumLabel, TotalItems, TotalLength, ReleaseYear, AddedDate, Genre) VALUES
  (1, 'Abbey Road', 'Abbey Road', 'The Beatles', 'Beatles, The', 'Apple Records', 2, 441, 1969, '2024-03-15 10:00:00', 'Rock'),
  (2, 'Kind of Blue', 'Kind of Blue', 'Miles Davis', 'Davis, Miles', 'Columbia', 2, 1151, 1959, '2024-03-15 11:00:00', 'Jazz'),
  (3, 'A Love Supreme', 'Love Supreme, A', 'John Coltrane', 'Coltrane, John', 'Impulse!', 1, 1980, 1965, '2024-05-02 09:00:00', 'Jazz');
INSERT INTO tblAlbums (Album_ID, AlbumName, AlbumArtist, AddedDate, Hidden) VALUES (4, 'Hidden Demos', 'The Beatles', '2024-04-20 10:00:00', 1);
INSERT INTO tblDetail (Detail_ID, Album_ID, Parent_Detail_ID, Artist_ID, Title, Artist, ArtistSortOrder, Album, Genre, TrackNo, CDNo, SongLength, RelYear, Lyrics) VALUES
  (1, 1, NULL, 1, 'Come Together', 'The Beatles', 'Beatles, The', 'Abbey Road', 'Rock', 1, 1, 259, 1969, 'Here come old flat-top'),
  (2, 1, NULL, 1, 'Something', 'The Beatles', 'Beatles, The', 'Abbey Road', 'Rock', 2, 1, 182, 1969, NULL),
  (3, 2, NULL, 2, 'So What', 'Miles Davis', 'Davis, Miles', 'Kind of Blue', 'Jazz', 1, 1, 562, 1959, NULL),
  (4, 2, NULL, 2, 'Freddie Freeloader', 'Miles Davis', 'Davis, Miles', 'Kind of Blue', 'Jazz', 2, 1, 589, 1959, NULL),
  (5, 3, NULL, 3, 'A Love Supreme', 'John Coltrane', 'Coltrane, John', 'A Love Supreme', 'Jazz', 1, 1, 1980, 1965, NULL),
  (6, 3, 5, 3, 'Acknowledgement', 'John Coltrane', 'Coltrane, John', 'A Love Supreme', 'Jazz', 1, 1, 463, 1965, NULL),
  (7, 3, 5, 3, 'Resolution', 'John Coltrane', 'Coltrane, John', 'A Love Supreme', 'Jazz', 2, 1, 440, 1965, NULL);
INSERT INTO tblRating (Detail_ID, User_ID, Rating, PlayCount, Favourite) VALUES (1, 1, 5, 3, 1), (3, 1, 4, 1, 1), (4, 1, 4, 1, 0), (2, 2, 3, 0, 0), (3, 2, 5, 0, 0);
INSERT INTO tblArtistRating (Artist_ID, User_ID, Rating, Favourite) VALUES (2, 1, 5, 1);
INSERT INTO tblAlbumRating (Album_ID, User_ID, Rating, Favourite) VALUES (2, 1, 5, 1);
INSERT INTO tblPlayHistory (Detail_ID, User_ID, PlayDate) VALUES (1, 1, '2024-06-01 20:00:00'), (3, 1, '2024-06-01 21:00:00'), (4, 1, '2024-07-04 09:00:00');
INSERT INTO tblPlaylists (Playlist_ID, Folder_ID, User_ID, PlaylistName, PlaylistType, MaxItems) VALUES
  (1, NULL, 1, 'Evening', 0, NULL), (2, NULL, 2, 'Morning', 0, NULL), (3, NULL, 1, 'Top rated', 1, 25);
INSERT INTO tblPlaylistSource (Playlist_ID, Detail_ID, Position, SourceField, SourceOperator, SourceValue) VALUES
  (1, 3, 1, NULL, NULL, NULL), (1, 1, 2, NULL, NULL, NULL), (2, 2, 1, NULL, NULL, NULL), (3, NULL, NULL, 'Rating', '>=', '5');
