/*
 * Checks which questions the mobile chat offers an employee. Each test seeds one employee of grade
 * G1, three stored questions and that grade's web leave set-up, then asks ChatAppQA for the
 * employee's list and compares its questions, ids and answers. xUnit makes a new instance for each
 * test, so the constructor's clean-up and inserts run before every test and Dispose runs after it.
 */
using System;
using System.Linq;
using SpineWorkFlow;
using Xunit;

namespace Spine.Tests
{
    // Part 009: the mobile chat's questions and answers (W5), as the chat asks for them.
    [Collection("db")]
    public class Part009ChatTests : IDisposable
    {
        private readonly SpineDb db;

        public Part009ChatTests(SpineDb db)
        {
            this.db = db;
            db.NewSession();
            db.Exec("delete from AppQueries; delete from WebCategorySetup;");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, gr_code) values (12, 'E12', 'Meera', 'G1')");
            db.Exec("insert into AppQueries values (1,'When is pay day?','Last working day',0,'pay',1,null,''), " +
                    "(2,'PL balance?','GetLeaveBalance',1,null,1,null,'string|PL'), (3,'CL balance?','GetLeaveBalance',1,null,1,null,'string|CL')");
            // PL is open to the grade on the web and CL is not, so the CL question must drop out
            // of the list.
            db.Exec("insert into WebCategorySetup (Gr_Code, Web_PL, Web_CL) values ('G1', 1, 0)");
        }

        public void Dispose() { db.Exec("delete from EmpInfo where Emp_Code = 12"); }

        // W5: the employee's chat lists the general questions, and the leave questions only for
        // the leave types his grade may apply for on the web, with a leave-balance question added
        // for each such type among the product's attendance types.
        [Fact]
        public void ChatOffersTheLeaveQuestionsOfTheEmployeesGrade()
        {
            var list = new ChatAppQA(db.Provider).GetQAList(12);
            Assert.Equal(new[] { "When is pay day?", "PL balance?", "Show me Leave Balance for PL" }, list.Select(q => q.Question));
            // The added balance question takes id 4, one past the three stored rows.
            Assert.Equal(4, list.Last().QID);
            Assert.Equal("GetLeaveBalance", list.Last().Answer);
            Assert.Equal("Last working day", list.First().Answer);
        }
    }
}
