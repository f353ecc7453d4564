/*
 * Imports an Outlook mail's questionnaire into the DataSet through the four repositories, which
 * all share the IDataAccess given to the constructor. ImportMail records a Request for the mail,
 * then saves each parsed question with its answer options. ImportFromMailItem parses answers from
 * the mail's HTML body, and SaveBundles replaces each question's answers by the sender with the
 * new ones. ClearAnswers only deletes them.
 */
using System;
using System.Data;
using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;
using AuditCore;

namespace DataManager {
    public class MailImporter {
        /// <summary>
        /// Holds the bundles from the most recent parse. Each import overwrites it.
        /// </summary>
        List<QuestionBundle> QuestionItems;

        private RequestRepository m_Request;
        private QuestionRepository m_Question;
        private AnswerOptionRepository m_AnswerOption;
        private AnswerRepository m_Answer;

        public MailImporter( IDataAccess dataAccess ) {
            this.m_Request = new RequestRepository( dataAccess );
            this.m_Question = new QuestionRepository( dataAccess );
            this.m_AnswerOption = new AnswerOptionRepository( dataAccess );
            this.m_Answer = new AnswerRepository( dataAccess );
        }

        public bool ImportMail( DataSet dataset, MailItem mailItem, string entryId, string manager, DateTime answeredDatetime ) {
            Request request = new Request();
            request.Subject = mailItem.Subject;
            // The same entryId string is stored as the request content and handed to the parser
            // below.
            request.Content = entryId;
            request.SendTo = mailItem.To;
            request.CC = mailItem.CC;
            request.BCC = mailItem.BCC;
            request.CreatedBy = manager;
            request.CreatedDateTime = answeredDatetime;
            // SaveRequest fills request.Code only when the adapters exist. The questions below
            // copy that Code as their RequestCode.
            this.m_Request.SaveRequest( dataset, request);

            QuestionItems = QuestionHtml.ParseQuestions( entryId );
            foreach ( QuestionBundle questionAnswerItem in QuestionItems ) {
                questionAnswerItem.Question.RequestCode = request.Code;
                questionAnswerItem.Question.CreatedBy = manager;
                questionAnswerItem.Question.CreatedDateTime = answeredDatetime;
                this.m_Question.SaveQuestion( dataset, questionAnswerItem.Question );
                foreach ( AnswerOption optionItem in questionAnswerItem.AnswerOptions ) {
                    optionItem.CreatedBy = manager;
                    optionItem.CreatedDateTime = answeredDatetime;
                    this.m_AnswerOption.SaveAnswerOption( dataset, optionItem );
                }
            }
            // Each Save call has already pushed its table through an adapter, so this only marks
            // all DataSet rows unchanged.
            dataset.AcceptChanges();
            return true;
        }

        public bool ImportFromMailItem( IDataAccess dataAccess, DataSet dataset, MailItem mailItem ) {
            this.QuestionItems = QuestionHtml.ParseQuestions( mailItem.HTMLBody );
            return this.SaveBundles( dataAccess, dataset, this.QuestionItems, mailItem.SenderName, mailItem.ReceivedTime );
        }

        public bool SaveBundles( IDataAccess dataAccess, DataSet dataset, IList<QuestionBundle> questionAnswerItems, string manager, DateTime answeredDatetime) {
            foreach ( QuestionBundle questionAnswerItem in questionAnswerItems ) {
                // Earlier answers by this manager to the question are deleted and written first.
                // This keeps answers missing from the new mail from surviving, and SaveAnswer then
                // adds the new set.
                this.m_Answer.DeleteAnswers( dataAccess, dataset, questionAnswerItem.Question.Code, manager );

                for ( int i = 0; i < questionAnswerItem.Answers.Count; i++ ) {
                    var itemAnswer = questionAnswerItem.Answers[ i ];
                    itemAnswer.AnsweredBy = manager;
                    itemAnswer.AnsweredDateTime = answeredDatetime;
                    this.m_Answer.SaveAnswer( dataset, questionAnswerItem.Question.QuestionType, questionAnswerItem.Question.Code, itemAnswer );
                }
            }
            dataset.AcceptChanges();
            dataAccess.UpdateDataSet( dataset );
            return true;
        }

        /// <summary>
        /// Deletes each listed question's answers by this manager. It returns true whatever was
        /// deleted.
        /// </summary>
        public bool ClearAnswers( IDataAccess dataAccess, DataSet dataset, IList<QuestionBundle> questionAnswerItems, string manager ) {
            foreach ( QuestionBundle questionAnswerItem in questionAnswerItems ) {
                this.m_Answer.DeleteAnswers( dataAccess, dataset, questionAnswerItem.Question.Code, manager );
            }
            return true;
        }
    }
}
