using System;
using System.Data;
using System.Linq;
using SpineWorkFlow;
using Xunit;

namespace Spine.Tests
{
    // Part 009: questionnaires (W4): question modules, the question bank and its answers,
    // question sheets and the answers employees give, through the QAS set-up pages' classes.
    [Collection("db")]
    public class Part009QuestionTests : IDisposable
    {
        private const int Training = (int)QuestionModule.QuestionModules.Training;
        private readonly SpineDb db;

        public Part009QuestionTests(SpineDb db)
        {
            this.db = db;
            db.NewSession();
            db.Exec("delete from QuestionModule; delete from QuestionCategory; delete from QuestionBank; delete from AnswerMast;" +
                    " delete from QuestionSheet; delete from QuestionSheetDef; delete from EmpAnswer; delete from WorkModule_Mast;" +
                    " delete from DataNo_WebNew where TabName in ('QuestionModule','QuestionBank','AnswerMast','QuestionSheet');");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name) values (10,'E10','Asha'), (11,'E11','Arun')");
            db.Exec("insert into WorkModule_Mast values (" + Training + ",'Training',1,1)");
            db.Exec("insert into QuestionCategory values (1,'Trainer')");
        }

        public void Dispose() { db.Exec("delete from EmpInfo where Emp_Code in (10,11)"); }

        // A question of the bank with two possible answers, put on an active training sheet.
        private int Sheet(out int question, out int good, out int poor)
        {
            var que = new QuestionBank(db.Provider) { QueCategoryId = 1, Question = "Was the trainer clear?", IsCompulsory = 1 };
            que.SaveQuestionBank();
            Assert.Null(que.ex);
            question = que.QuestionId;
            var ans = new AnswerMast(db.Provider) { QuestionId = question, PossibleAns = "Good", AnsOrderNo = 1, Others = "" };
            ans.SaveAnswerMast();
            good = ans.AnswerId;
            ans = new AnswerMast(db.Provider) { QuestionId = question, PossibleAns = "Poor", AnsOrderNo = 2, Others = "" };
            ans.SaveAnswerMast();
            poor = ans.AnswerId;

            var sheet = new QuestionSheet(db.Provider) { WorkModule_Id = Training, Qtitle = "Induction feedback", PreparedBy = 10, IsActive = 1, Qdesc = "", Remark = "" };
            sheet.SaveQuestionSheet();
            Assert.Null(sheet.ex);
            sheet.QuestionOrderNo = 1;
            sheet.SaveQuestionSheetDef(question + ",");
            return sheet.QsheetId;
        }

        private void Answer(int sheet, int question, int emp, int answer)
        {
            var qs = new QuestionSheet(db.Provider) { QsheetId = sheet, QuestionId = question, Empcode = emp, AnswerId = answer, UniId = "U" + emp };
            qs.SaveEmpAnswers();
            Assert.Null(qs.ex);
        }

        // W4: a module and a question are made and read back, the question is put with its
        // answers on a training sheet, an employee answers, and the QAS report shows his answer.
        [Fact]
        public void SheetIsAnsweredAndReported()
        {
            var module = new QuestionModule(db.Provider) { QueModuleName = "Induction" };
            module.SaveQuestionModule();
            var readModule = new QuestionModule(db.Provider);
            readModule.CallFillQuestionModule(module.QueModuleId);
            Assert.Equal("Induction", readModule.QueModuleName);

            int sheet = Sheet(out int question, out int good, out int poor);
            var readQue = new QuestionBank(db.Provider);
            readQue.CallFillQuestionBank(question);
            Assert.Equal("Was the trainer clear?", readQue.Question);
            Assert.Equal("Trainer", readQue.QueCategoryName);
            Assert.Equal(new[] { "Good", "Poor" }, new AnswerMast(db.Provider).FillAnswerMast(sheet).Rows.Cast<DataRow>().Select(r => Convert.ToString(r["PossibleAns"])));

            Assert.False(new AnswerMast(db.Provider).checkSurveyDone(11, sheet));
            Answer(sheet, question, 11, good);
            Assert.True(new AnswerMast(db.Provider).checkSurveyDone(11, sheet));

            DataTable report = new QuestionSheet(db.Provider).QASReport(Training, sheet, 0).Tables[0];
            Assert.Single(report.Rows);
            Assert.Equal("Induction feedback", report.Rows[0]["Qtitle"]);
            Assert.Equal("Good", report.Rows[0]["PossibleAns"]);
            Assert.Equal(11, Convert.ToInt32(report.Rows[0]["Emp_code"]));
        }

        // An employee who answers again changes his answer instead of adding one; a sheet's
        // title and a question in its category must be unique.
        [Fact]
        public void AnswersAreReplacedAndTitlesAndQuestionsStayUnique()
        {
            int sheet = Sheet(out int question, out int good, out int poor);
            Answer(sheet, question, 11, good);
            Answer(sheet, question, 11, poor);
            DataTable report = new QuestionSheet(db.Provider).QASReport(Training, sheet, question).Tables[0];
            Assert.Single(report.Rows);
            Assert.Equal("Poor", report.Rows[0]["PossibleAns"]);

            var qs = new QuestionSheet(db.Provider);
            Assert.True(qs.CheckDuplicateQSTitle(0, "Induction feedback"));
            Assert.False(qs.CheckDuplicateQSTitle(sheet, "Induction feedback"));
            var bank = new QuestionBank(db.Provider);
            Assert.False(bank.CheckIfQuestionUniqueForCategory(0, 1, "Was the trainer clear?"));
            Assert.True(bank.CheckIfQuestionUniqueForCategory(question, 1, "Was the trainer clear?"));
        }

        // A question put on a sheet cannot be deleted from the bank; one on no sheet can.
        [Fact]
        public void QuestionsInUseAreNotDeleted()
        {
            Sheet(out int used, out int good, out int poor);
            var spare = new QuestionBank(db.Provider) { QueCategoryId = 1, Question = "Any other remark?" };
            spare.SaveQuestionBank();

            string msg = "";
            Assert.True(new QuestionBank(db.Provider).DeleteQuestionBank(spare.QuestionId + ",", ref msg));
            Assert.False(new QuestionBank(db.Provider).DeleteQuestionBank(used + ",", ref msg));
            Assert.Equal("* Can not delete data, as it is reference to another entry.", msg);
            Assert.Equal(Convert.ToString(used), Convert.ToString(db.Scalar("select group_concat(Que_id) from QuestionBank")));
        }

        // AnswerMast.DeleteAnswerMast: of two answers deleted at once, the one an employee gave is kept.
        [Fact]
        public void AnswerGivenIsKeptWhenDeletedAfterAnother()
        {
            int sheet = Sheet(out int question, out int good, out int poor);
            Answer(sheet, question, 11, poor);
            string msg = "";
            Assert.False(new AnswerMast(db.Provider).DeleteAnswerMast(good + "," + poor + ",", ref msg));
            Assert.Equal(Convert.ToString(poor), Convert.ToString(db.Scalar("select group_concat(Ans_id) from AnswerMast")));
        }

        // QuestionSheet.GetActiveQuestionSheet: the module's active sheet is the one of the latest date.
        [Fact]
        public void ActiveSheetIsTheLatestOne()
        {
            db.Exec("insert into QuestionSheet (Qsheet_id, WorkModule_ID, Qtitle, QSheetDate, QSheetTime, IsActive) values" +
                    " (1," + Training + ",'January','2024-01-10','2024-01-10 18:00',1), (2," + Training + ",'February','2024-02-10','2024-02-10 09:00',1)");
            Assert.Equal(2, new QuestionSheet(db.Provider).GetActiveQuestionSheet(Training));
        }

        // QuestionSheet.DeleteQuestionSheet: a sheet no entry uses is deleted, a survey's sheet
        // too (no entries take it), but while the training entries cannot be read the training
        // sheet is kept and the error is given.
        [Fact]
        public void SheetIsKeptWhenItsReferencesCannotBeChecked()
        {
            int sheet = Sheet(out int question, out int good, out int poor);
            string msg = "";
            var qs = new QuestionSheet(db.Provider);
            db.Exec("rename table TrainingMast to TrainingMast_Off");
            try { Assert.False(qs.DeleteQuestionSheet(sheet + ",", Convert.ToString(Training), ref msg)); }
            finally { db.Exec("rename table TrainingMast_Off to TrainingMast"); }
            Assert.NotNull(qs.ex);
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("select count(*) from QuestionSheet where Qsheet_id = " + sheet)));

            Assert.True(new QuestionSheet(db.Provider).DeleteQuestionSheet(sheet + ",", Convert.ToString(Training), ref msg));
            db.Exec("insert into QuestionSheet (Qsheet_id, WorkModule_ID, Qtitle, IsActive) values (90, 3000, 'Canteen survey', 1)");
            Assert.True(new QuestionSheet(db.Provider).DeleteQuestionSheet("90,", "3000", ref msg));
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("select count(*) from QuestionSheet")));
        }
}
}
