/*
 * Checks the four repositories and the data access layer against a disposable TestDatabase. Each
 * Save method updates the row that matches a key other than the Id instead of adding one, and
 * UpdateByKey and UpdateDataSet differ in which changed rows they write. Reload and a fresh
 * repository after it make the assertions read stored rows, not objects cached in memory.
 */
using System;
using System.Data;
using System.Linq;
using AuditCore;
using DataManager;
using Xunit;

namespace Tests
{
    public class RepositoryTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 1, 9, 30, 0);

        [Fact]
        public void RequestsUpsertOnSubjectAndReadBackAfterReload()
        {
            using (var db = new TestDatabase())
            {
                var repository = new RequestRepository(db.Access);
                // The apostrophe puts a quote into both the Subject lookup and the stored value.
                var first = new Request { RequestType = "Survey", Subject = "O'Hara", SendTo = "a@x", CreatedBy = "Ann", CreatedDateTime = Day };
                repository.SaveRequest(db.DataSet, first);
                var again = new Request { RequestType = "Survey", Subject = "O'Hara", SendTo = "b@x", CreatedBy = "Ann", CreatedDateTime = Day };
                // Same subject, so this save updates the first row: SendTo changes, and again
                // receives the first request's Id and Code.
                repository.SaveRequest(db.DataSet, again);
                // A different subject adds a second row, which is why two rows are expected after
                // the reload.
                repository.SaveRequest(db.DataSet, new Request { Subject = "Other", CreatedDateTime = Day });

                Assert.Equal(first.Id, again.Id);
                Assert.Equal(first.Code, again.Code);
                db.Reload();
                repository = new RequestRepository(db.Access);
                Request stored = repository.GetRequest(db.DataSet, first.Id);
                Assert.Equal("Survey", stored.RequestType);
                Assert.Equal("b@x", stored.SendTo);
                // The creation time, minutes included, comes back exactly as written.
                Assert.Equal(Day, stored.CreatedDateTime);
                Assert.Equal(2, db.DataSet.Tables["Request"].Rows.Count);
                // Finding by a subject that holds a quote still returns the one upserted row.
                Assert.Equal(first.Id, repository.FindRequests(db.DataSet, "Subject", "O'Hara").Single().Id);
            }
        }

        [Fact]
        public void QuestionsUpsertOnCodeAndSkipTheWriteWhenNothingChanged()
        {
            using (var db = new TestDatabase())
            {
                var repository = new QuestionRepository(db.Access);
                var question = new Question { RequestCode = "r1", Code = "q1", QuestionType = QuestionType.Checkbox, Content = "Why?", CreatedBy = "Ann", Comment = "", CreatedDateTime = Day };
                repository.SaveQuestion(db.DataSet, question);
                // Only RequestCode differs, and it takes no part in the change check: nothing is written.
                repository.SaveQuestion(db.DataSet, new Question { RequestCode = "r2", Code = "q1", QuestionType = QuestionType.Checkbox, Content = "Why?", CreatedBy = "Ann", Comment = "", CreatedDateTime = Day });
                db.Reload();
                repository = new QuestionRepository(db.Access);
                Question stored = repository.GetQuestion(db.DataSet, question.Id);
                Assert.Equal("r1", stored.RequestCode);
                Assert.Equal(QuestionType.Checkbox, stored.QuestionType);

                // Changing the type makes this save a real update, and then every field is
                // written, so RequestCode changes to r2 too.
                repository.SaveQuestion(db.DataSet, new Question { RequestCode = "r2", Code = "q1", QuestionType = QuestionType.Textbox, Content = "Why?", CreatedBy = "Ann", Comment = "", CreatedDateTime = Day });
                db.Reload();
                stored = new QuestionRepository(db.Access).FindQuestionByCode(db.DataSet, "q1");
                // FindQuestionByCode returns the same row, so the change updated it rather than
                // adding one.
                Assert.Equal(question.Id, stored.Id);
                Assert.Equal("r2", stored.RequestCode);
                Assert.Equal(QuestionType.Textbox, stored.QuestionType);
            }
        }

        [Fact]
        public void OptionsUpsertOnQuestionAndContentAndAnswersOnOptionAndAnsweredBy()
        {
            using (var db = new TestDatabase())
            {
                var options = new AnswerOptionRepository(db.Access);
                var red = new AnswerOption { QuestionCode = "q1", Code = "o1", Content = "Red", CreatedDateTime = Day };
                options.SaveAnswerOption(db.DataSet, red);
                // Same question and content but a new code: the existing option is updated and
                // takes the code o9.
                var renamed = new AnswerOption { QuestionCode = "q1", Code = "o9", Content = "Red", CreatedDateTime = Day };
                options.SaveAnswerOption(db.DataSet, renamed);
                // The same content under another question is a new option, giving the two counted
                // at the end.
                options.SaveAnswerOption(db.DataSet, new AnswerOption { QuestionCode = "q2", Code = "o2", Content = "Red", CreatedDateTime = Day });
                Assert.Equal(red.Id, renamed.Id);
                Assert.Equal("o9", options.GetAnswerOption(db.DataSet, red.Id).Code);

                var answers = new AnswerRepository(db.Access);
                answers.SaveAnswer(db.DataSet, QuestionType.Radiobox, "q1", new Answer { AnswerOptionCode = "o9", Content = "x", AnsweredBy = "Bob", AnsweredDateTime = Day });
                var bobAgain = new Answer { AnswerOptionCode = "o9", Content = "y", AnsweredBy = "Bob", AnsweredDateTime = Day };
                // Same option and same answerer, so the row from the first save is updated from x
                // to y.
                answers.SaveAnswer(db.DataSet, QuestionType.Radiobox, "q1", bobAgain);
                answers.SaveAnswer(db.DataSet, QuestionType.Radiobox, "q1", new Answer { AnswerOptionCode = "o9", AnsweredBy = "Eve", AnsweredDateTime = Day });
                // An answer under q2 by the same answerer is a separate row and does not appear
                // under q1.
                answers.SaveAnswer(db.DataSet, QuestionType.Radiobox, "q2", new Answer { AnswerOptionCode = "o2", AnsweredBy = "Bob", AnsweredDateTime = Day });

                db.Reload();
                answers = new AnswerRepository(db.Access);
                Assert.Equal("y", answers.GetAnswer(db.DataSet, bobAgain.Id).Content);
                // Answers reach their question through their option.
                Assert.Equal(new[] { "Bob", "Eve" }, answers.FindAnswers(db.DataSet, "q1", null).Select(a => a.AnsweredBy).OrderBy(n => n));
                Assert.Single(answers.FindAnswers(db.DataSet, "q2", "o2"));
                Assert.Equal(2, new AnswerOptionRepository(db.Access).FindAnswerOptions(db.DataSet, null).Count);
            }
        }

        [Fact]
        public void UpdateByKeyWritesOnlyItsRowsAndUpdateDataSetWritesAll()
        {
            using (var db = new TestDatabase())
            {
                var repository = new RequestRepository(db.Access);
                repository.SaveRequest(db.DataSet, new Request { Subject = "A", Comment = "old", CreatedDateTime = Day });
                repository.SaveRequest(db.DataSet, new Request { Subject = "B", Comment = "old", CreatedDateTime = Day });
                // Both rows are changed in memory, but UpdateByKey will write only the row with
                // subject A.
                foreach (DataRow row in db.DataSet.Tables["Request"].Rows)
                {
                    row["Comment"] = "new";
                }

                db.Access.UpdateByKey(db.DataSet, "Request", "Subject", "A");
                // A second TestDatabase over the same file reads what is stored, leaving the
                // pending change to B in db.DataSet untouched.
                var reloaded = new TestDatabase(db.FileName);
                Assert.Equal("new", repository.FindRequests(reloaded.DataSet, "Subject", "A").Single().Comment);
                Assert.Equal("old", repository.FindRequests(reloaded.DataSet, "Subject", "B").Single().Comment);

                db.Access.UpdateDataSet(db.DataSet);
                // UpdateDataSet writes the remaining change and accepts all changes, so GetChanges
                // finds none pending and returns null.
                Assert.Null(db.DataSet.GetChanges());
                db.Reload();
                Assert.Equal("new", repository.FindRequests(db.DataSet, "Subject", "B").Single().Comment);
            }
        }
    }
}
