/*
 * Checks what MailImporter stores for a request mail and how reply mails add, replace and clear
 * one sender's answers, against a disposable TestDatabase. Each test calls Reload before
 * asserting, so the checks see stored rows rather than only the in-memory data set.
 */
using System;
using System.Linq;
using DataManager;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Tests
{
    public class MailImporterTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 2, 10, 0, 0);

        [Fact]
        public void ImportMailRecordsTheRequestItsQuestionsAndOptions()
        {
            using (var db = new TestDatabase())
            {
                var mail = new MailItem { Subject = "Lunch", To = "bob@x; eve@x", CC = "cc@x" };
                new MailImporter(db.Access).ImportMail(db.DataSet, mail, Forms.Request(false, false, ""), "Ann", Day);

                db.Reload();
                Request request = new RequestRepository(db.Access).FindRequests(db.DataSet, "Subject", "Lunch").Single();
                // Only the mail's To line becomes SendTo; its CC is not part of it.
                Assert.Equal("bob@x; eve@x", request.SendTo);
                Assert.Equal("Ann", request.CreatedBy);
                var questions = new QuestionRepository(db.Access).FindQuestions(db.DataSet, "RequestCode", request.Code);
                // Ordering by Id gives the pairs in page order, so questions are inserted in the
                // order they appear.
                Assert.Equal(new[] { "Color?", "Fruit?", "Note?" }, questions.OrderBy(q => q.Id).Select(q => q.Content));
                var options = new AnswerOptionRepository(db.Access);
                Assert.Equal(new[] { "Red", "Blue" }, options.FindAnswerOptions(db.DataSet, "colorq").Select(o => o.Content));
                // A null question code lists every option: Red, Blue, Apple, Pear and the text
                // option make five.
                Assert.Equal(5, options.FindAnswerOptions(db.DataSet, null).Count);
            }
        }

        [Fact]
        public void ImportFromMailItemReplacesTheSameManagersAnswersAndClearAnswersRemovesThem()
        {
            using (var db = new TestDatabase())
            {
                var importer = new MailImporter(db.Access);
                importer.ImportMail(db.DataSet, new MailItem { Subject = "Lunch" }, Forms.Request(false, false, ""), "Ann", Day);
                // This first reply checks Red, Apple, Pear and the text box, giving four answers;
                // the two later replies come from one other sender.
                importer.ImportFromMailItem(db.Access, db.DataSet, new MailItem { SenderName = "Eve", ReceivedTime = Day, HTMLBody = Forms.Request(true, true, "eve") });
                importer.ImportFromMailItem(db.Access, db.DataSet, new MailItem { SenderName = "Bob", ReceivedTime = Day, HTMLBody = Forms.Request(true, true, "first") });
                importer.ImportFromMailItem(db.Access, db.DataSet, new MailItem { SenderName = "Bob", ReceivedTime = Day, HTMLBody = Forms.Request(false, false, "second") });

                db.Reload();
                var answers = new AnswerRepository(db.Access);
                var bob = answers.FindAnswers(db.DataSet, null, null).Where(a => a.AnsweredBy == "Bob").ToList();
                // That sender's second reply replaces the first as a whole: Red and Apple, checked
                // only the first time, are gone, leaving Blue, Pear and the text option.
                Assert.Equal(new[] { "blue", "pear", "text" }, bob.Select(a => a.AnswerOptionCode).OrderBy(c => c));
                Assert.Equal("second", bob.Single(a => a.AnswerOptionCode == "text").Content);
                Assert.Equal(4, answers.FindAnswers(db.DataSet, null, null).Count(a => a.AnsweredBy == "Eve"));

                // Passing all three parsed questions clears every answer of that sender, while the
                // other sender's four stay.
                new MailImporter(db.Access).ClearAnswers(db.Access, db.DataSet, QuestionHtml.ParseQuestions(Forms.Request(true, true, "")), "Bob");
                db.Reload();
                Assert.Equal(new[] { "Eve" }, new AnswerRepository(db.Access).FindAnswers(db.DataSet, null, null).Select(a => a.AnsweredBy).Distinct());
            }
        }
    }
}
