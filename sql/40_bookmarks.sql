-- 书签：共享的书签（每个网址一条）、用户的书签、评论和投票
-- Bookmarks: the shared bookmarks (one per URL), users' own bookmarks pointing at them, and the
-- comments and votes on the shared ones (SqlBookmarkDataProvider, SqlBookmarkSearchProvider).
-- Users' bookmark tags are user tags of type 13 (TagType.Bookmark) on UserBookmarkIDs.

create table if not exists dbo.wl_Bookmarks (
    BookmarkID      serial primary key,
    BookmarkUrl     varchar(512) not null,
    Title           citext not null default '',
    Thumbnail       varchar(512) not null default '',
    Brief           citext not null default '',
    IsPrivate       boolean not null default false,
    CategoryID      int not null default 21,
    UserID          int not null,
    Author          varchar(256) not null default '',
    CreateDate      timestamp not null default now(),
    UserCount       int not null default 0,
    HitTimes        int not null default 0,
    DayHitTimes     int not null default 0,
    WeekHitTimes    int not null default 0,
    CommentCount    int not null default 0,
    BackerCount     int not null default 0,
    DissenterCount  int not null default 0,
    EnableIndex     boolean not null default true
);
create unique index if not exists ix_wl_Bookmarks_Url on dbo.wl_Bookmarks (lower(BookmarkUrl));

create table if not exists dbo.wl_UserBookmarks (
    UserBookmarkID  serial primary key,
    BookmarkID      int not null references dbo.wl_Bookmarks on delete cascade,
    BookmarkUrl     varchar(512) not null,
    UserID          int not null,
    Author          varchar(256) not null default '',
    Title           citext not null default '',
    Thumbnail       varchar(512) not null default '',
    Brief           citext not null default '',
    CategoryID      int not null default 21,
    IsPrivate       boolean not null default false,
    Rate            smallint not null default 0,
    Comment         text not null default '',
    CreateDate      timestamp not null default now()
);
create index if not exists ix_wl_UserBookmarks_User on dbo.wl_UserBookmarks (UserID);
create index if not exists ix_wl_UserBookmarks_Bookmark on dbo.wl_UserBookmarks (BookmarkID);

create table if not exists dbo.wl_BookmarkComments (
    CommentID       serial primary key,
    BookmarkID      int not null references dbo.wl_Bookmarks on delete cascade,
    UserID          int not null,
    Author          varchar(256) not null default '',
    Comment         citext not null default '',
    CreateDate      timestamp not null default now(),
    BackerCount     int not null default 0,
    DissenterCount  int not null default 0
);

create table if not exists dbo.wl_BookmarkVotes (
    VoteID          serial primary key,
    BookmarkID      int not null references dbo.wl_Bookmarks on delete cascade,
    UserID          int not null,
    Author          varchar(256) not null default '',
    IsBacker        boolean not null,
    CreateDate      timestamp not null default now(),
    unique (BookmarkID, UserID)
);

-- 重新统计共享书签的收藏人数；用户都设为私有时书签为私有
-- Counts the users of a shared bookmark again; it is private when every user's copy is.
create or replace function dbo.wl_bookmark_count(p_bookmarkid int) returns void
language sql as $$
    update dbo.wl_Bookmarks B set
        UserCount = (select count(*) from dbo.wl_UserBookmarks U where U.BookmarkID = B.BookmarkID)::int,
        IsPrivate = case when exists (select 1 from dbo.wl_UserBookmarks U where U.BookmarkID = B.BookmarkID)
                         then not exists (select 1 from dbo.wl_UserBookmarks U where U.BookmarkID = B.BookmarkID and not U.IsPrivate)
                         else B.IsPrivate end
    where B.BookmarkID = p_bookmarkid;
$$;

-- wl_UserBookmark_CreateUpdateDelete: Action 0 保存（网址已有共享书签时共用它）、1 更新、2 删除
-- Action 0 saves a user's bookmark, sharing the bookmark of its URL when there is one (URLs
-- compare without case) and returning both IDs; 1 updates the user's title, brief, category,
-- privacy, rate and comment; 2 deletes it and returns its BookmarkID. The shared bookmark's
-- user count and privacy follow.
create or replace function dbo.wl_userbookmark_createupdatedelete(
    p_action int,
    inout p_userbookmarkid int default null,
    inout p_bookmarkid int default null,
    p_bookmarkurl varchar default '',
    p_title text default '',
    p_thumbnail varchar default '',
    p_brief text default '',
    p_isprivate boolean default false,
    p_categoryid int default 21,
    p_userid int default 0,
    p_author varchar default '',
    p_rate int default 0,
    p_comment text default '',
    p_enableindex boolean default true)
language plpgsql as $$
begin
    if p_action = 0 then
        select B.BookmarkID into p_bookmarkid from dbo.wl_Bookmarks B where lower(B.BookmarkUrl) = lower(p_bookmarkurl);
        if p_bookmarkid is null then
            insert into dbo.wl_Bookmarks (BookmarkUrl, Title, Thumbnail, Brief, IsPrivate, CategoryID, UserID, Author, EnableIndex)
            values (p_bookmarkurl, p_title, p_thumbnail, p_brief, p_isprivate, p_categoryid, p_userid, p_author, p_enableindex)
            returning BookmarkID into p_bookmarkid;
        end if;
        insert into dbo.wl_UserBookmarks (BookmarkID, BookmarkUrl, UserID, Author, Title, Thumbnail, Brief, CategoryID, IsPrivate, Rate, Comment)
        values (p_bookmarkid, p_bookmarkurl, p_userid, p_author, p_title, p_thumbnail, p_brief, p_categoryid, p_isprivate, p_rate, p_comment)
        returning UserBookmarkID into p_userbookmarkid;
    elsif p_action = 1 then
        update dbo.wl_UserBookmarks set Title = p_title, Thumbnail = p_thumbnail, Brief = p_brief, CategoryID = p_categoryid,
            IsPrivate = p_isprivate, Rate = p_rate, Comment = p_comment
        where UserBookmarkID = p_userbookmarkid
        returning BookmarkID into p_bookmarkid;
    elsif p_action = 2 then
        delete from dbo.wl_UserBookmarks where UserBookmarkID = p_userbookmarkid
        returning BookmarkID into p_bookmarkid;
    end if;
    update dbo.wl_Bookmarks set EnableIndex = p_enableindex where BookmarkID = p_bookmarkid;
    perform dbo.wl_bookmark_count(p_bookmarkid);
end $$;

-- wl_Bookmark_UrlIsExist: 用户是否已收藏此网址 whether the user has saved this URL
create or replace function dbo.wl_bookmark_urlisexist(p_userid int, p_bookmarkurl varchar, out p_isexist boolean)
language sql stable as $$
    select exists (select 1 from dbo.wl_UserBookmarks U where U.UserID = p_userid and lower(U.BookmarkUrl) = lower(p_bookmarkurl));
$$;

-- wl_Bookmark_UpdateDelete: Action 1 更新共享书签，2 删除（连同评论、投票和用户的书签）
-- Action 1 updates a shared bookmark; 2 deletes it with its comments, votes and users' copies.
create or replace function dbo.wl_bookmark_updatedelete(
    p_action int,
    p_bookmarkid int,
    p_title text default '',
    p_thumbnail varchar default '',
    p_brief text default '',
    p_categoryid int default 21,
    p_hittimes int default 0,
    p_dayhittimes int default 0,
    p_weekhittimes int default 0,
    p_enableindex boolean default true)
returns void language plpgsql as $$
begin
    if p_action = 1 then
        update dbo.wl_Bookmarks set Title = p_title, Thumbnail = p_thumbnail, Brief = p_brief, CategoryID = p_categoryid,
            HitTimes = p_hittimes, DayHitTimes = p_dayhittimes, WeekHitTimes = p_weekhittimes, EnableIndex = p_enableindex
        where BookmarkID = p_bookmarkid;
    elsif p_action = 2 then
        delete from dbo.wl_Bookmarks where BookmarkID = p_bookmarkid;
    end if;
end $$;

-- wl_BookmarkComment_CreateUpdateDelete: Action 0 发表评论（返回 CommentID），2 删除；书签的评论数随之更新
-- Action 0 adds a comment and returns its CommentID; 2 deletes one. The bookmark's comment
-- count follows.
create or replace function dbo.wl_bookmarkcomment_createupdatedelete(
    p_action int,
    inout p_commentid int default null,
    p_bookmarkid int default null,
    p_userid int default 0,
    p_author varchar default '',
    p_comment text default '')
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_BookmarkComments (BookmarkID, UserID, Author, Comment)
        values (p_bookmarkid, p_userid, p_author, p_comment) returning CommentID into p_commentid;
    elsif p_action = 2 then
        delete from dbo.wl_BookmarkComments where CommentID = p_commentid;
    end if;
    update dbo.wl_Bookmarks B set CommentCount = (select count(*) from dbo.wl_BookmarkComments C where C.BookmarkID = B.BookmarkID)::int
    where B.BookmarkID = p_bookmarkid;
end $$;

-- wl_Bookmark_Vote: 每个用户对一个书签一票，再投时改为新的立场；书签的支持和反对人数随之更新
-- One vote per user and bookmark; voting again changes the user's side. The bookmark's
-- backer and dissenter counts follow.
create or replace function dbo.wl_bookmark_vote(p_bookmarkid int, p_userid int, p_author varchar, p_isbacker boolean)
returns void language sql as $$
    insert into dbo.wl_BookmarkVotes (BookmarkID, UserID, Author, IsBacker)
    values (p_bookmarkid, p_userid, p_author, p_isbacker)
    on conflict (BookmarkID, UserID) do update set IsBacker = excluded.IsBacker, Author = excluded.Author;
    update dbo.wl_Bookmarks B set
        BackerCount = (select count(*) from dbo.wl_BookmarkVotes V where V.BookmarkID = B.BookmarkID and V.IsBacker)::int,
        DissenterCount = (select count(*) from dbo.wl_BookmarkVotes V where V.BookmarkID = B.BookmarkID and not V.IsBacker)::int
    where B.BookmarkID = p_bookmarkid;
$$;

-- 用户的书签行：用户的列加上共享书签的计数
-- A user's bookmark row: the user's columns and the shared bookmark's counters.
create or replace view dbo.wl_UserBookmarksView as
    select U.*, B.UserCount, B.HitTimes, B.DayHitTimes, B.WeekHitTimes, B.CommentCount, B.BackerCount, B.DissenterCount
    from dbo.wl_UserBookmarks U join dbo.wl_Bookmarks B on B.BookmarkID = U.BookmarkID;

-- wl_Bookmark_Get: 共享书签；IncludeTags 时第二个结果集为用户给它的标签（TagID、TagName）
-- A shared bookmark; with IncludeTags a second result set holds the tags users put on it.
create or replace function dbo.wl_bookmark_get(p_bookmarkid int, p_includetags boolean default false)
returns setof refcursor language plpgsql as $$
declare
    bookmark refcursor;
    tags refcursor;
begin
    open bookmark for select * from dbo.wl_Bookmarks where BookmarkID = p_bookmarkid;
    return next bookmark;
    if p_includetags then
        open tags for
            select T.TagID, T.TagName from dbo.wl_UserTags T
            join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
            join dbo.wl_UserBookmarks U on U.UserBookmarkID = I.ItemID
            where T.TagType = 13 and U.BookmarkID = p_bookmarkid order by T.TagName;
        return next tags;
    end if;
end $$;

-- wl_UserBookmark_Get: 用户的书签；IncludeTags 时第二个结果集为它的标签
-- A user's bookmark; with IncludeTags a second result set holds its tags.
create or replace function dbo.wl_userbookmark_get(p_userbookmarkid int, p_includetags boolean default false)
returns setof refcursor language plpgsql as $$
declare
    bookmark refcursor;
    tags refcursor;
begin
    open bookmark for select * from dbo.wl_UserBookmarksView where UserBookmarkID = p_userbookmarkid;
    return next bookmark;
    if p_includetags then
        open tags for
            select T.TagID, T.TagName from dbo.wl_UserTags T join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
            where T.TagType = 13 and I.ItemID = p_userbookmarkid order by T.TagName;
        return next tags;
    end if;
end $$;

-- wl_Bookmarks_GetSet: SqlPopulate 选出的 BookmarkID 中的一页；IncludeTags 时第二个结果集为这些书签的标签
-- One page of the BookmarkIDs that the T-SQL in SqlPopulate selects, with the count of all; with
-- IncludeTags a second result set holds their tags (BookmarkID, TagID, TagName).
create or replace function dbo.wl_bookmarks_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    p_includetags boolean default false, out p_totalrecords int, out bookmarks refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[] := coalesce(dbo.tsql_ids(p_sqlpopulate), '{}');
    page int[] := dbo.page_of(ids, p_pageindex, p_pagesize);
begin
    p_totalrecords := cardinality(ids);
    open bookmarks for
        select B.* from unnest(page) with ordinality P(ID, N) join dbo.wl_Bookmarks B on B.BookmarkID = P.ID order by P.N;
    if p_includetags then
        open tags for
            select U.BookmarkID, T.TagID, T.TagName from dbo.wl_UserTags T
            join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
            join dbo.wl_UserBookmarks U on U.UserBookmarkID = I.ItemID
            where T.TagType = 13 and U.BookmarkID = any(page) order by T.TagName;
    end if;
end $$;

-- wl_UserBookmarks_GetSet: SqlPopulate 选出的 UserBookmarkID 中的一页；IncludeTags 时第二个结果集为它们的标签
-- One page of the UserBookmarkIDs that SqlPopulate selects; with IncludeTags a second result set
-- holds their tags (UserBookmarkID, TagID, TagName).
create or replace function dbo.wl_userbookmarks_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    p_includetags boolean default false, out p_totalrecords int, out bookmarks refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[] := coalesce(dbo.tsql_ids(p_sqlpopulate), '{}');
    page int[] := dbo.page_of(ids, p_pageindex, p_pagesize);
begin
    p_totalrecords := cardinality(ids);
    open bookmarks for
        select U.* from unnest(page) with ordinality P(ID, N) join dbo.wl_UserBookmarksView U on U.UserBookmarkID = P.ID order by P.N;
    if p_includetags then
        open tags for
            select I.ItemID as UserBookmarkID, T.TagID, T.TagName from dbo.wl_UserTags T
            join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
            where T.TagType = 13 and I.ItemID = any(page) order by T.TagName;
    end if;
end $$;

-- wl_BookmarkComments_GetSet: SqlPopulate 选出的 CommentID 中的一页
-- One page of the CommentIDs that SqlPopulate selects.
create or replace function dbo.wl_bookmarkcomments_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out comments refcursor)
language plpgsql as $$
declare
    ids int[] := coalesce(dbo.tsql_ids(p_sqlpopulate), '{}');
begin
    p_totalrecords := cardinality(ids);
    open comments for
        select C.* from unnest(dbo.page_of(ids, p_pageindex, p_pagesize)) with ordinality P(ID, N)
        join dbo.wl_BookmarkComments C on C.CommentID = P.ID order by P.N;
end $$;

-- wl_BookmarkVotes_GetSet: SqlPopulate 选出的 VoteID 中的一页
-- One page of the VoteIDs that SqlPopulate selects.
create or replace function dbo.wl_bookmarkvotes_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out votes refcursor)
language plpgsql as $$
declare
    ids int[] := coalesce(dbo.tsql_ids(p_sqlpopulate), '{}');
begin
    p_totalrecords := cardinality(ids);
    open votes for
        select V.* from unnest(dbo.page_of(ids, p_pageindex, p_pagesize)) with ordinality P(ID, N)
        join dbo.wl_BookmarkVotes V on V.VoteID = P.ID order by P.N;
end $$;

-- wl_Bookmarks_Search: 书签的全文搜索（SqlBookmarkSearchProvider）：Keyword 中以空格分隔的词都须出现在
-- 标题、描述、网址或用户的标签中（不区分大小写）；相关度为出现的词数，标题中的词计两次。
-- UserID 大于 0 时只搜该用户收藏的，IsPublicFilter 时只搜公开的，TagNames（逗号分隔）给出时须带其中一个标签。
-- SortBy 1 按创建时间，2 按相关度；SortOrder 0 升序，1 降序。
-- Full-text search of the bookmarks: every space-separated word of Keyword must appear, case
-- ignored, in the title, brief, URL or a user's tag; relevance counts the words found, title
-- words twice. UserID > 0 keeps the bookmarks that user saved, IsPublicFilter the public ones,
-- TagNames (comma separated) those with one of the tags. SortBy 1 is the creation time, 2 the
-- relevance; SortOrder 0 ascending, 1 descending. MaxRecords > 0 caps the results.
create or replace function dbo.wl_bookmarks_search(p_keyword text default '', p_userid int default 0,
    p_ispublicfilter boolean default true, p_tagnames text default '', p_sortby int default 1, p_sortorder int default 1,
    p_pageindex int default 0, p_pagesize int default 20, p_maxrecords int default 0,
    out p_totalrecords int, out bookmarks refcursor)
language plpgsql as $$
declare
    words text[] := array(select w from regexp_split_to_table(lower(coalesce(p_keyword, '')), '\s+') w where w <> '');
    tagnames text[] := array(select lower(btrim(t)) from unnest(string_to_array(coalesce(p_tagnames, ''), ',')) t where btrim(t) <> '');
    ids int[];
begin
    select array(
        select R.BookmarkID from (
            select B.BookmarkID, B.CreateDate,
                (select count(*) from unnest(words) w where strpos(lower(B.Title), w) > 0) * 2
                + (select count(*) from unnest(words) w where strpos(lower(B.Brief || ' ' || B.BookmarkUrl || ' ' || X.Tags), w) > 0) as Relevance
            from dbo.wl_Bookmarks B
            cross join lateral (
                select coalesce(string_agg(lower(T.TagName), ' '), '') as Tags, coalesce(array_agg(lower(T.TagName)), '{}') as TagList
                from dbo.wl_UserTags T join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
                join dbo.wl_UserBookmarks U on U.UserBookmarkID = I.ItemID
                where T.TagType = 13 and U.BookmarkID = B.BookmarkID) X
            where B.EnableIndex
              and (not p_ispublicfilter or not B.IsPrivate)
              and (p_userid <= 0 or exists (select 1 from dbo.wl_UserBookmarks U where U.BookmarkID = B.BookmarkID
                                            and U.UserID = p_userid and (not p_ispublicfilter or not U.IsPrivate)))
              and (cardinality(tagnames) = 0 or X.TagList && tagnames)
              and not exists (select 1 from unnest(words) w
                              where strpos(lower(B.Title || ' ' || B.Brief || ' ' || B.BookmarkUrl || ' ' || X.Tags), w) = 0)
        ) R
        order by
            case when p_sortby = 2 and p_sortorder = 0 then R.Relevance end asc,
            case when p_sortby = 2 and p_sortorder <> 0 then R.Relevance end desc,
            case when p_sortorder = 0 then R.CreateDate end asc,
            R.CreateDate desc
        limit case when p_maxrecords > 0 then p_maxrecords end) into ids;
    p_totalrecords := cardinality(ids);
    open bookmarks for
        select B.* from unnest(dbo.page_of(ids, p_pageindex, p_pagesize)) with ordinality P(ID, N)
        join dbo.wl_Bookmarks B on B.BookmarkID = P.ID order by P.N;
end $$;
