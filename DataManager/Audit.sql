-- Schema of the audit database: a new database file is created with it when first opened.
CREATE TABLE Request (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    RequestType TEXT,
    Code TEXT,
    Subject TEXT,
    Content TEXT,
    SendTo TEXT,
    CC TEXT,
    BCC TEXT,
    CreatedBy TEXT,
    CreatedDateTime DATETIME,
    Comment TEXT
);

CREATE TABLE Question (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    RequestCode TEXT,
    Code TEXT,
    QuestionType TEXT,
    Content TEXT,
    CreatedBy TEXT,
    CreatedDateTime DATETIME,
    Comment TEXT
);

CREATE TABLE AnswerOption (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    QuestionCode TEXT,
    Code TEXT,
    Content TEXT,
    CreatedBy TEXT,
    CreatedDateTime DATETIME,
    Comment TEXT
);

CREATE TABLE Answer (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AnswerOptionCode TEXT,
    Content TEXT,
    AnsweredBy TEXT,
    AnsweredDateTime DATETIME,
    Comment TEXT
);

CREATE VIEW QueryQuestionOptionAnswer AS
SELECT q.Content AS QuestionContent, o.Content AS OptionContent, a.Content AS AnswerContent,
       a.AnsweredBy AS AnsweredBy, a.AnsweredDateTime AS AnsweredDateTime, a.Comment AS Comment
FROM (Question AS q INNER JOIN AnswerOption AS o ON q.Code = o.QuestionCode)
     LEFT JOIN Answer AS a ON o.Code = a.AnswerOptionCode
ORDER BY q.Id, o.Id;
